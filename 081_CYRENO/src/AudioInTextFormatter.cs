/*
 * Rewrites each <audio=key>text</audio> span into a TextMeshPro link with ID "audio:key", showing
 * the text followed by a black speaker sprite.
 */
using System.Text.RegularExpressions;
using TextTools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Text Formatters/Audio In Text")]
public class AudioInTextFormatter : Tools.TextFormatter
{
    private static readonly string Replacement = $"<link=audio:$1>$2 {SpriteUtils.GetSprite("Speaker", Color.black)}</link>";
    
    /// <summary>
    /// The lazy groups make each opening tag pair with its nearest closing tag.
    /// </summary>
    private const string Pattern = "<audio=(.*?)>(.*?)<\\/audio>";
    
    public override string ProcessString(string originalString)
    {
        return Regex.Replace(originalString, Pattern, Replacement);
    }
}
