/*
 * Shows the current test question's statement image on this object's SpriteRenderer, reading
 * questions from a TestQuestionDataContainer on this object or a parent; static mode shows only
 * the first non-null question, otherwise every change is followed.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(SpriteRenderer))]
public class TestQuestionStatementSpriteView : MonoBehaviour
{
	[SerializeField]
	private bool _isTestStatic;

	private SpriteRenderer _spriteRenderer;

	void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}

	private void Start()
	{
		IReadOnlyReactiveProperty<TestQuestion> property = GetComponentInParent<TestQuestionDataContainer>().Property;
		if (_isTestStatic)
		{
			_spriteRenderer.enabled = false;
			// The subscription is tied to this GameObject and ends when it is destroyed.
			property.Where((p) => p != null).Take(1).Subscribe(RefreshView).AddTo(gameObject);
		}
		else
		{
			property.Subscribe(RefreshView).AddTo(gameObject);
		}
	}

	private void RefreshView(TestQuestion question)
	{
		// A null question or a non-image statement hides the sprite rather than leaving the
		// previous one visible.
		if (question == null)
		{
			_spriteRenderer.enabled = false;
			return;
		}

		ImageQuestionStatement imageStatement = question.Statement as ImageQuestionStatement;
		if ((object)imageStatement != null)
		{
			_spriteRenderer.enabled = true;
			_spriteRenderer.sprite = imageStatement.Image;
		}
		else
		{
			_spriteRenderer.enabled = false;
		}
	}
}
