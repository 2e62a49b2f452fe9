/*
 * A reactive data container that holds one LocationData value.
 */
using Tools;

public class LocationDataContainer : ReactivePropertyDataContainer<LocationData> { }
