// Namespaces that PickZhongYaoManager names (using STPRO.UI; using Event = STPRO.Event.Event;) but takes nothing from:
// the alias is never used, so its target only needs to exist.
namespace STPRO.UI { }
namespace STPRO.Event.Event { }
