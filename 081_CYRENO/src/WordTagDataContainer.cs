/// <summary>
/// A reactive container holding one WordTagData for child views and toggles to observe.
/// </summary>
public class WordTagDataContainer : Tools.ReactivePropertyDataContainer<WordTagData>{}
