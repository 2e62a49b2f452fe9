/*
 * An asset that maps each LearningStatus to a label, material and icon.
 */
using System;
using System.Linq;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/LearningStatusDataLibrary")]
public class LearningStatusDataLibrary : ScriptableObject
{
    [Serializable]
    public class LearningStatusData
    {
        public LearningStatus Status;
        public GameText Label;
        public Material Material;
        public Sprite Icon;
    }
    [SerializeField] private LearningStatusData[] _data;
    public LearningStatusData GetData(LearningStatus status)
    {
        // When several entries share a status, the first one wins. With no match, null is
        // returned, and each getter below then returns null.
        return _data.FirstOrDefault(d => d.Status == status);
    }
    public GameText GetLabel(LearningStatus status)
    {
        return GetData(status)?.Label;
    }
    public Sprite GetIcon(LearningStatus status)
    {
        return GetData(status)?.Icon;
    }

    public Material GetMaterial(LearningStatus status)
    {
        return GetData(status)?.Material;
    }
}
