/*
 * Keeps the active child buttons of this flow layout in step with the block count of the pending
 * or result side, chosen by _isResult. On each shared init it hides every child, re-activates the
 * first n, appends the missing ones from the prefab, and recomputes the layout two frames later.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(FlowLayoutGroup))]
public class AnswerByBlockButtonInstancier : MonoBehaviour
{
    [SerializeField] private GameObject _answerButtonPrefab;
    [SerializeField] private bool _isResult;

    private AnswerByBlocksDataContainer _data;
    private FlowLayoutGroup _flowLayoutGroup;

    private void Awake()
    {
        _flowLayoutGroup = GetComponent<FlowLayoutGroup>();
        _data = GetComponentInParent<AnswerByBlocksDataContainer>();
    }

    private void Start()
    {
        _data.OnInitDone
            .Subscribe(_ => OnDataInit())
            .AddTo(gameObject);

        // A Subject does not replay, so an Init that ran before this subscription would be missed
        // without this direct call.
        OnDataInit();

        // Only the pending-side instancier empties itself once an answer is confirmed.
        if (!_isResult)
        {
            _data.OnAnswerConfirmed
                .Subscribe(_ => HideAllBlocks())
                .AddTo(gameObject);
        }
        
    }

    private void OnDataInit()
    {
        HideAllBlocks();
        
        int nBlocks = _data.GetNBlocks(_isResult);
        int nButton = transform.childCount;
        for (int i = 0; i < nBlocks; i++)
        {
            if (i < nButton)
            {
                var child = transform.GetChild(i);
                child.gameObject.SetActive(true);
            }
            else
            {
                Instantiate(_answerButtonPrefab, transform);
            }
        }

        Observable.TimerFrame(2).Subscribe(_=>RefreshLayout());
    }

    private void HideAllBlocks()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    private void RefreshLayout()
    {
        _flowLayoutGroup.CalculateLayoutInputHorizontal();
        _flowLayoutGroup.CalculateLayoutInputVertical();
        _flowLayoutGroup.SetLayoutHorizontal();
        _flowLayoutGroup.SetLayoutVertical();
    }
}
