using Tools;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Takes the given <see cref="ConjugableEntry"/> data, and displays it by instantiating
/// <see cref="ConjugationFormCategoryDataContainer"/> and <see cref="ConjugatedEntryDataContainer"/>
/// </summary>
public class ConjugationTableDataSetter : MonoBehaviour, IRefreshable
{
	/// <summary>
	/// Left inset in pixels for each category depth. For example, depth 2 gives a 50 px inset.
	/// </summary>
	private const int DepthPaddingPerLevel = 25;
	private const int SpacePixel = 20;

	[Header("Prefabs")]
	[SerializeField] private GameObject _conjugationCategoryPrefab;
	[SerializeField] private GameObject _conjugatedFormPrefab;
	[SerializeField] private GameObject _spacePrefab;

	private readonly List<ConjugationFormCategoryDataContainer> _instantiatedCategories = new List<ConjugationFormCategoryDataContainer>();
	private readonly List<ConjugatedEntryDataContainer> _instantiatedForms = new List<ConjugatedEntryDataContainer>();
	private readonly List<LayoutElement> _instantiatedSpaces = new List<LayoutElement>();

	// Called by Unity
	void Start()
	{
		// AddTo(gameObject) ties the subscription to destruction, not deactivation. Show(false)
		// deactivates this object, and later entries can still turn it back on.
		GetComponentInParent<DictionaryEntryDataContainer>()
			.Property
			.Subscribe(OnDictionaryEntryChanged)
			.AddTo(gameObject);
	}

	private void OnDictionaryEntryChanged(DictionaryEntry entry)
	{
		// The table is hidden for a null entry, for an entry without conjugation, and below for
		// one with no forms.
		if (entry == null || !entry.HasConjugation())
		{
			Show(false);
			return;
		}

		ConjugableEntry conjugableEntry = entry.ConjugableEntry;

		if (conjugableEntry == null || conjugableEntry.ConjugatedFormsDict.Count == 0)
		{
			Show(false);
			return;
		}

		Show(true);
		SetData(conjugableEntry);
	}

	private void SetData(ConjugableEntry entry)
	{
		// Every pooled row is deactivated first. Only rows reached in this pass come back, so
		// extra rows left from a longer previous word stay hidden.
		HideAll();

		// We want to display things by specific order (ex: the words 予め(あらかじめ) should be before conjugations etc.)
		ConjugationFormData[] conjugationForms = entry.ConjugatedFormsDict.Keys.OrderBy(f => f.GetDisplayOrder()).ToArray();

		// Cache optimization to reuse existing gameObject to fill data
		ConjugationFormCategory[] previousCategories = null;
		// childIndex is the sibling slot of the next row, so rows follow display order whatever
		// order the pooled objects were created in.
		int childIndex = 0;
		int formIndex = 0;
		int categoryIndex = 0;

		int previousCategoryLevel = -1;
		int spaceIndex = 0;

		foreach (ConjugationFormData form in conjugationForms)
		{
			// Counts only visible categories, so hidden ones add no depth. It stays -1 while no
			// visible category has been met.
			int currentCategoryLevel = -1;

			for (int i = 0; i < form.Categories.Length; i++)
			{
				ConjugationFormCategory category = form.Categories[i];

				// We want to display only the visible categories
				if (!category.IsVisible) continue;

				currentCategoryLevel++;

				// A category row is added only when it differs from the category at the same raw
				// index of the previous form. Shared parent headers therefore appear once.
				if (previousCategories == null || i >= previousCategories.Length || previousCategories[i] != category)
				{
					if (previousCategoryLevel != -1)
					{
						// A spacer comes before a category that climbs back to a shallower level
						// or starts a new top-level group. It is never added before the first
						// category of the table, where the previous level is -1.
						if (previousCategoryLevel > currentCategoryLevel || currentCategoryLevel == 0)
						{
							AddSpace(spaceIndex).transform.SetSiblingIndex(childIndex);
							childIndex++;
							spaceIndex++;
						}
					}

					ConjugationFormCategoryDataContainer dataContainer = GetCategoryDataContainer(categoryIndex, currentCategoryLevel);

					dataContainer.transform.SetSiblingIndex(childIndex);
					dataContainer.SetValue(category, false);
					childIndex++;
					categoryIndex++;
					previousCategoryLevel = currentCategoryLevel;
				}
			}

			// Stores the whole array, hidden categories included, because the comparison above
			// uses raw indexes.
			previousCategories = form.Categories;

			// Example: 辞書する doesn't have any category, since it is not a conjugated form
			if (currentCategoryLevel == -1)
			{
				// It uses value bigger than 0, so it adds the proper padding on the left later
				previousCategoryLevel = 100;
				// Because 100 is above any real level, the next category after a form with no
				// categories always gets a spacer. The form itself sits at depth 0.
				currentCategoryLevel = 0;
			}

			// A form shares the inset of its deepest visible category. For example, categories at
			// levels 0 and 1 put the form at 25 px.
			ConjugatedEntryDataContainer newDataContainer = GetConjugatedFormDataContainer(formIndex, currentCategoryLevel);

			newDataContainer.transform.SetSiblingIndex(childIndex);
			ConjugatedEntry conjugatedEntry = entry.ConjugatedFormsDict[form];
			newDataContainer.SetValue(conjugatedEntry, false);

			childIndex++;
			formIndex++;
		}
	}

	/// <summary>
	/// Prepare all the existing containers so they can be reused
	/// </summary>
	private void HideAll()
	{
		_instantiatedCategories.ForEach(o => o.gameObject.SetActive(false));
		_instantiatedForms.ForEach(o => o.gameObject.SetActive(false));
		_instantiatedSpaces.ForEach(o => o.gameObject.SetActive(false));
	}
	
	/// <summary>
	/// Gets the container to display <see cref="ConjugationFormCategory"/> data. Might reuse existing container.
	/// </summary>
	/// <param name="categoryIndex"></param>
	/// <param name="depthLevel"></param>
	/// <returns></returns>
	private ConjugationFormCategoryDataContainer GetCategoryDataContainer(int categoryIndex, int depthLevel)
	{
		ConjugationFormCategoryDataContainer dataContainer;

		if (categoryIndex >= _instantiatedCategories.Count)
		{
			dataContainer = Instantiate(_conjugationCategoryPrefab, transform).GetComponent<ConjugationFormCategoryDataContainer>();
			_instantiatedCategories.Add(dataContainer);
		}
		else
		{
			dataContainer = _instantiatedCategories[categoryIndex];
		}

		dataContainer.gameObject.SetActive(true);

		// The prefab's first child must be the RectTransform to indent.
		RectTransform textGameObject = dataContainer.transform.GetChild(0).GetComponent<RectTransform>();
		textGameObject.SetLeft(DepthPaddingPerLevel * depthLevel);

		return dataContainer;
	}

	/// <summary>
	/// Gets the container to display <see cref="ConjugatedEntry"/> data. Might reuse existing container.
	/// </summary>
	/// <param name="formIndex"></param>
	/// <param name="depthLevel"></param>
	/// <returns></returns>
	private ConjugatedEntryDataContainer GetConjugatedFormDataContainer(int formIndex, int depthLevel)
	{
		ConjugatedEntryDataContainer dataContainer;

		if (formIndex >= _instantiatedForms.Count)
		{
			dataContainer = Instantiate(_conjugatedFormPrefab, transform).GetComponent<ConjugatedEntryDataContainer>();
			_instantiatedForms.Add(dataContainer);
		}
		else
		{
			dataContainer = _instantiatedForms[formIndex];
		}

		dataContainer.gameObject.SetActive(true);

		RectTransform textGameObject = dataContainer.transform.GetChild(0).GetComponent<RectTransform>();
		textGameObject.SetLeft(DepthPaddingPerLevel * depthLevel);

		return dataContainer;
	}

	/// <summary>
	/// Gets a simple space <see cref="LayoutElement"/> with a fixed preferred size. Might reuse existing ones.
	/// </summary>
	/// <param name="spaceIndex"></param>
	/// <returns></returns>
	private LayoutElement AddSpace(int spaceIndex)
	{
		LayoutElement space;

		if (spaceIndex >= _instantiatedSpaces.Count)
		{
			space = Instantiate(_spacePrefab, transform).GetComponent<LayoutElement>();
			// The size is set only when the spacer is created; reused spacers keep it.
			space.preferredHeight = SpacePixel;
			space.flexibleHeight = 0;
			_instantiatedSpaces.Add(space);
		}
		else
		{
			space = _instantiatedSpaces[spaceIndex];
		}

		space.gameObject.SetActive(true);

		return space;
	}

	private void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	public void Refresh()
	{
		OnDictionaryEntryChanged(GetComponentInParent<DictionaryEntryDataContainer>().Property.Value);
	}
}
