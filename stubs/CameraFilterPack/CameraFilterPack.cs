// Stand-in for three of the Camera Filter Pack image effects (CameraFilterPack_TV_Old_Movie,
// CameraFilterPack_AAA_BloodOnScreen, CameraFilterPack_Drawing_Paper3): not the pack's code, a stand-in written
// from the game's calls. The game only switches them on and off (Behaviour.enabled, kept by the stand-in's
// Behaviour); nothing is rendered, so an enabled filter has no other effect here.
using UnityEngine;

public class CameraFilterPack_TV_Old_Movie : MonoBehaviour { }

public class CameraFilterPack_AAA_BloodOnScreen : MonoBehaviour { }

public class CameraFilterPack_Drawing_Paper3 : MonoBehaviour { }
