/*
 * Holds a public string-to-string Dictionary field that stays null until assigned.
 */
using System.Collections.Generic;

namespace LitJson
{
    public class LitDictionary
    {
        public Dictionary<string, string> dic;
    }
}
