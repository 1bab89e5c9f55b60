/*
 * Language IDs; only EN_US, at 0, is defined.
 */
using UnityEngine;

namespace DalreDex.StaticData {
    public enum ELocalizationLanguageID
    {
        EN_US = 0,
    }
}
