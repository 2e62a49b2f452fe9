/*
 * Shows the image of a question statement on the sibling SpriteRenderer. In static mode, the
 * renderer is hidden until the first non-null question arrives, that question is shown, and later
 * changes are ignored. Otherwise every change is followed, and a null question or a non-image
 * statement hides the renderer.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(SpriteRenderer))]
public class TestQuestionStatementSpriteView : MonoBehaviour
{
    [SerializeField] private bool _isTestStatic;
    private SpriteRenderer _spriteRenderer;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        var property = GetComponentInParent<TestQuestionDataContainer>().Property;
        if (_isTestStatic)
        {
            _spriteRenderer.enabled = false;
            property.Where(p => p != null).Take(1).Subscribe(RefreshView).AddTo(gameObject);
            return;
        }
        property.Subscribe(RefreshView).AddTo(gameObject);
    }

    private void RefreshView(TestQuestion question)
    {
        if (question == null)
        {
            _spriteRenderer.enabled = false;
            return;
        }

        if (question.Statement is ImageQuestionStatement imageStatement)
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
