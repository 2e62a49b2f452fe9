using System.Linq;
using MelreRo;
using Minigames;
using Secrets;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.CYRENO.Dictionary.DictionaryScene;

namespace Tests.CYRENO.Dictionary
{
	public class MelreRoRoundTests
	{
		[Fact]
		public void ARoundDealsPairedNotesOfTheKnownWordsWithKanjiAndScoresItsMatches()
		{
			using var data = new GameData().Start();
			var (pool, step, score, combo, zen) = (Asset<WordPool>(), Asset<IntReactiveVariable>(), Asset<GameScoreVariable>(), Asset<GameComboVariable>(),
				Asset<ZenModeReactiveVariable>());
			var config = Asset<GameConfig>(("_zenMode", zen));
			var round = Node("MelreRo");
			round.SetActive(false);
			// The pool is made when the round's scene wakes.
			string[] NewPool()
			{
				var generator = Node("Pool");
				generator.SetActive(false);
				Fill(generator.AddComponent<WordPoolGenerator>(), ("_wordsSaveData", data.WordsSaved), ("_allWords", data.Words), ("_wordPool", pool));
				generator.SetActive(true);
				Object.DestroyImmediate(generator);
				return pool.Value.Select(e => e.Key).ToArray();
			}
			var notes = round.AddComponent<KanjiNotesDataContainer>();
			Fill(round.AddComponent<KanjiNotesGenerator>(), ("_config", config), ("_wordPool", pool), ("_currentStep", step), ("_saveWords", data.WordsSaved));
			Fill(round.AddComponent<MelreRoScoreComputer>(), ("_gameConfig", config), ("_score", score), ("_combo", combo), ("_wordPool", pool), ("_currentStep", step), ("_zenMode", zen));

			// Nobody knows a word yet: the words of the game with kanji; then the known ones with kanji.
			Assert.Equal(new[] { "K00101", "K00300", "K00048", "K00076", "K00301", "K00111", "K01051" }, NewPool());
			foreach (var word in new[] { "K00101", "K00004", "K00048", "K00076", "K00111" })
				data.WordsSaved.UnlockWord(word, false);
			Assert.Equal(new[] { "K00101", "K00048", "K00076", "K00111" }, NewPool());
			round.SetActive(true);
			PlayerLoop.RunFrames(1);

			// Step 1: six notes, three words of two notes each, one of them the word itself; no intruder.
			step.SetValue(1);
			Assert.Equal(6, notes.Value.Length);
			Assert.All(notes.Value.GroupBy(n => n.Key), word => Assert.Equal(2, word.Count()));
			Assert.All(notes.Value.GroupBy(n => n.Key), word => Assert.Contains(word, n => n is WordKanjiNote w && w.Text == data.Words.Get(n.Key).Word.Word));
			Assert.DoesNotContain(notes.Value, n => n.IsIntruder());

			// (10 + 0.5 a step) x the combo x four words in the pool.
			combo.Increment();
			combo.Increment();
			MelreRoEvents.Instance.NotifySuccess(notes.Value[0], Vector2.zero);
			Assert.Equal((int)((10 + 0.5f) * 2 * 4), score.Value);
			zen.SetValue(true);
			MelreRoEvents.Instance.NotifySuccess(notes.Value[0], Vector2.zero);
			Assert.Equal(84, score.Value);
			zen.SetValue(false);
			// An intruder found first in a step earns its bonus: (10 + 1 + 10) x 2 x 4.
			step.SetValue(2);
			MelreRoEvents.Instance.NotifySuccess(new ReadingKanjiNote(Garbage.GarbageKey, "ねこ"), Vector2.zero);
			Assert.Equal(84 + 168, score.Value);
			Object.DestroyImmediate(round);
		}

		[Fact]
		public void DroppingTheSecretWordOrAnIntruderOfItUnlocksItsSecret()
		{
			using var data = new GameData().Start();
			var (secret, secrets) = (Asset<SecretData>(("_key", "suki")), Asset<SecretsSavedDataHolder>());
			var target = Node("Suki", null, typeof(AudioSource));
			target.SetActive(false);
			var handler = Fill(target.AddComponent<SukiNoteDropHandler>(), ("_secret", secret), ("_secretSavedData", secrets), ("_japaneseDictionary", data.Words),
				("_particle", Node("Particles", target).AddComponent<global::UITools.UIParticlesStarter>()));
			target.SetActive(true);
			PlayerLoop.RunFrames(1);
			void Drop(IKanjiNote note)
			{
				var card = Node("Card", null, typeof(ModelContainer));
				card.GetComponent<ModelContainer>().SetValue(note);
				handler.OnDrop(new PointerEventData(EventSystem.current) { pointerDrag = Node("Handle", card) });
				Object.DestroyImmediate(card);
			}

			// Another word, the secret word's text on a note of its own, nothing dragged: no secret.
			Drop(new WordKanjiNote("K00048", "行く", "いく", null));
			Drop(new WordKanjiNote("K00191", "好き", "すき", null));
			handler.OnDrop(new PointerEventData(EventSystem.current));
			Assert.False(secrets.IsSecretFound(secret));
			Drop(new ReadingKanjiNote("K00111", "すき"));
			Assert.True(secrets.IsSecretFound(secret));
			// An intruder that shows the secret word unlocks it too.
			secrets.Unload();
			Drop(new MeaningKanjiNote(Garbage.GarbageKey, "to like", "すき", null));
			Assert.True(secrets.IsSecretFound(secret));
			Object.DestroyImmediate(target);
		}
	}
}
