/*
 * Singleton, loaded from an asset, that routes drawing requests to displayers. A character's
 * strokes are looked up in the kana or kanji data and handed to the displayer whose child camera
 * renders into the given texture. Animate and Hide only emit observable events with no target, so
 * subscribers decide what each one means. ShowControlPoints and Reset act on every displayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy
{
	[AssetPath("Singletons/JapaneseCharacterDrawer")]
	public class JapaneseCharacterDrawer : SingletonFromAsset<JapaneseCharacterDrawer>
	{
		[SerializeField] private GraphicsCharacterParameters _parameters;
		[SerializeField] private GraphicsCharacterData _kanaStrokesData;
		[SerializeField] private GraphicsCharacterData _kanjiStrokesData;
		
		
		[SerializeField] private GraphicCharacterDataContainer[] _displayers;
		/// <summary>
		/// Remembers which displayer matches each texture, including a null result when none
		/// renders to it.
		/// </summary>
		private readonly Dictionary<Texture, GraphicCharacterDataContainer> _dataDict = new Dictionary<Texture, GraphicCharacterDataContainer>();
		

		private readonly Subject<(int index, float speedMultiplier)> _animate = new Subject<(int index, float speedMultiplier)>();
		public IObservable<(int index, float speedMultiplier)> AnimateObservable => _animate;
			
		private readonly Subject<Unit> _hide = new Subject<Unit>();
		public IObservable<Unit> HideObservable => _hide;
		
		
		
		public void DrawCharacter(JapaneseCharacter character, Texture renderTexture, bool withAnimation = true)
		{
			// Anything that is not a Kana, including other JapaneseCharacter types, goes to the
			// kanji data.
			if (character is Kana)
			{
				DrawKana((string)character, renderTexture, withAnimation);
			}
			else
			{
				DrawKanji((string)character, renderTexture, withAnimation);
			}
		}

		public void DrawKanji(string kanji, Texture renderTexture, bool withAnimation = true)
		{
			// If Get finds no entry it returns null, and the matching displayer is set to null,
			// which clears it.
			DrawCharacter(_kanjiStrokesData.Get(kanji), renderTexture, withAnimation);
		}

		public void DrawKana(string kana, Texture renderTexture, bool withAnimation = true)
		{
			DrawCharacter(_kanaStrokesData.Get(kana), renderTexture, withAnimation);
		}

		public void Reset()
		{
			foreach (var displayer in _displayers)
			{
				displayer.SetCharacter(null);
			}
		}

		public void Hide()
		{
			_hide.OnNext(Unit.Default);
		}

		private void DrawCharacter(CharacterStrokes character, Texture texture, bool withAnimation)
		{
			GetCorrespondingData(texture).SetCharacter(character);
			if (withAnimation)
			{
				// Emits with the defaults, index 0 and speed multiplier 1, to every subscriber,
				// not only the displayer just set.
				Animate();
			}
		}

		public void Animate(int index = 0, float speedMultiplier = 1f)
		{
			_animate.OnNext((index, speedMultiplier));
		}

		public void ShowControlPoints(bool show)
		{
			foreach (var displayer in _displayers)
			{
				displayer.ShowControlPoints(show);
			}
		}

		private GraphicCharacterDataContainer GetCorrespondingData(Texture texture)
		{
			if (!_dataDict.ContainsKey(texture))
			{
				// A displayer matches when the first Camera found among its children targets this
				// texture; the first matching displayer wins.
				var result = _displayers.FirstOrDefault(obj => obj.GetComponentInChildren<Camera>().targetTexture == texture);
				_dataDict[texture] = result;
			}

			return _dataDict[texture];
		}
	}
}
