public static class JapaneseSentenceUtils
{
   public static string GenerateParasiteBlock(string word, string key, char dictionaryTag, string referenceWordKey = "")
   {
      // The '*' prefix goes right after the separator, so HasIndicator sees it as the block's
      // first character.
      return GenerateBlock(word, key, dictionaryTag, referenceWordKey, "*");
   }
   
   /// <summary>
   /// See JapaneseSentenceKeyRemap.cs for reference. The key is replace in a dictionary named "DictPresetByLine" under the
   /// chara name key. Eg if "CN_8_02L", key "K00101" (key of the entry with kanji 私), DictPresetByLine.CN_8_02L.[K00101].key = .K04345 
   /// (姉) anytime "私"(key K00101) is located in a sentence in DictPresetByLine.CN_8_02L it will be replaced with 姉"
   /// </summary>
   /// <param name="referenceWordKey">Example if "で" is followed by a verb(hold on ～う or zero style), the key of the verb 持つ is added as a reference for the "で" in case it is mapped with the first 'でじゃない'</param>
   public static string GenerateBlock(string word, string key, char dictionaryTag, string referenceWordKey = "", string blockPrefix = "")
   {
      // For example GenerateBlock("で", "K1", 'w', "K2") gives "|で~w:K1~*K2*"; the leading
      // separator makes Split produce an empty first block.
      string referenceWordKeyMarker = string.IsNullOrEmpty(referenceWordKey) ? "" : 
         $"*{referenceWordKey}*";
      
      // The sentence key is the key of this word in the dictionary, the 'w' indicates its a word dictionary
      // See JapaneseSentenceKeyRemap.cs for more info about word key
      // The multiple word key is there to check that the associated word is mapped in the sentence
      return $"{JapaneseSentence.Separator}{blockPrefix}{word}~{dictionaryTag}:{key}~{referenceWordKeyMarker}";
   }
}
