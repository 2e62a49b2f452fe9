/*
 * A reactive data container that holds one PrefectureData value.
 */
using Tools;

public class PrefectureDataContainer : ReactivePropertyDataContainer<PrefectureData> { }
