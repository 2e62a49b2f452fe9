/*
 * Holds one hanko's editor-set data: a string key that identifies it in saves, its sprite, and its
 * description text.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Hanko/Hanko")]
public class HankoData : ScriptableObject
{
    [SerializeField] private string _key;
    [SerializeField] private Sprite _image;
    [SerializeField] private GameText _description;

    public string Key => _key;
    public Sprite Image => _image;
    public GameText Description => _description;
}
