namespace Analytics.Enums
{
    // Imported by 068 PlayFabManager and PlayFabLoginAfterSaveLoaded; nothing in it is used yet.
}
