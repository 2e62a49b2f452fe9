/*
 * Reactive property container that holds a single conjugation form category.
 */
using Ralvizo.Tools;
using UnityEngine;

public sealed class ConjugationFormCategoryDataContainer : ReactivePropertyDataContainer<ConjugationFormCategory> { }
