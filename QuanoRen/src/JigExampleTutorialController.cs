using DG.Tweening;
using QuanoRen.UIToolkit;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows looping attention cues on the first stage (right arrow) and last stage (back-button arrow)
/// while enabled; other stages show nothing.
/// </summary>
public class JigExampleTutorialController : MonoBehaviour
{
    [SerializeField] RectTransform _rightArrow;
    [SerializeField] RectTransform _backButtonArrow;
    [SerializeField] Graphic _circleFeedbackGraphic;


    HintPanel _presentHint;
    Sequence _arrowSequence;
    Sequence _circleSequence;
    int _stepCount;

    void OnEnable()
    {
        // The "present" hint is held disabled while this overlay is active and re-enabled in
        // OnDisable.
        _presentHint = JigSingleton<HintManager>.Instance.GetHintController("present");
        if (_presentHint != null)
        {
            _presentHint.Disable();
        }

        // If the jig is already loaded, the current stage is applied immediately because the
        // StageChanged event has already fired.
        if (JigSingleton<GameManager>.Instance.IsJigLoaded)
        {
            _stepCount = JigSingleton<StageManager>.Instance.StageCount;
            OnStageChanged(null, JigSingleton<StageManager>.Instance.CurrentStageIndex);
        }

        // Listening starts after the initial call, so the first stage is not set up twice by the
        // enable itself.
        EventManager.StartListening(Events.StageChanged, OnStageChanged);
    }

    void OnDisable()
    {
        if (_presentHint != null)
        {
            _presentHint.Enable();
        }
        EventManager.StopListening(Events.StageChanged, OnStageChanged);

        // Killing runs the OnKill handlers, which put the arrow back at its rest position and hide
        // the circle.
        _arrowSequence.Kill();
        _circleSequence.Kill();
    }

    void OnStageChanged(object arg0, object arg1)
    {
        // Killing the previous sequences first restores their arrow and circle before any new
        // capture, so the rest X below is never read mid-pulse.
        _arrowSequence.Kill();
        _circleSequence.Kill();

        RectTransform circleTarget = null;
        // The stage count is read on every change, since a jig that loads after the enable only
        // sets it then.
        _stepCount = JigSingleton<StageManager>.Instance.StageCount;

        // arg1 must be a boxed int stage index; any other type throws here. A single-stage jig
        // only takes the first branch.
        if ((int)arg1 == 0)
        {
            circleTarget = _rightArrow;
            // The rest X is captured here and restored on kill, e.g. rest 100 nudges to 125 over
            // 0.6 s and returns over 1 s.
            float rightArrowPosX = _rightArrow.anchoredPosition.x;

            _arrowSequence = DOTween.Sequence()
                .Append(_rightArrow.DOAnchorPosX(rightArrowPosX + 25f, 0.6f).SetEase(Ease.InOutCubic))
                .Append(_rightArrow.DOAnchorPosX(rightArrowPosX, 1f).SetEase(Ease.InOutCubic))
                .PrependInterval(1f)
                .SetLoops(-1)
                .OnKill(() =>
                {
                    _rightArrow.DOKill();
                    _rightArrow.anchoredPosition = new Vector2(rightArrowPosX, _rightArrow.anchoredPosition.y);
                });
        }
        else if ((int)arg1 == _stepCount - 1)
        {
            circleTarget = _backButtonArrow;
            float backButtonArrowPosX = _backButtonArrow.anchoredPosition.x;

            _arrowSequence = DOTween.Sequence()
                .Append(_backButtonArrow.DOAnchorPosX(backButtonArrowPosX - 25f, 0.6f).SetEase(Ease.InOutCubic))
                .Append(_backButtonArrow.DOAnchorPosX(backButtonArrowPosX, 1f).SetEase(Ease.InOutCubic))
                .PrependInterval(1f)
                .SetLoops(-1)
                .OnKill(() =>
                {
                    _backButtonArrow.DOKill();
                    _backButtonArrow.anchoredPosition = new Vector2(backButtonArrowPosX, _backButtonArrow.anchoredPosition.y);
                });
        }

        // The circle shows only when an arrow branch was taken.
        if (circleTarget != null)
        {
            // The circle is sized to the arrow parent's height so it rings the button, not the
            // arrow.
            float targetSize = circleTarget.parent.GetComponent<RectTransform>().rect.height;
            _circleSequence = DOTween.Sequence()
            .Append(_circleFeedbackGraphic.DOFade(0.9f, 0.6f).SetEase(Ease.InCubic))
            .Append(_circleFeedbackGraphic.transform.DOScale(1.5f, 0.6f).SetEase(Ease.OutCubic))
            .OnComplete(() =>
            {
                _circleFeedbackGraphic.transform.localScale = Vector3.one;
            })
            .Join(_circleFeedbackGraphic.DOFade(0f, 0.6f).SetEase(Ease.OutCubic))
            .AppendInterval(0.4f)
            .PrependInterval(1f)
            .SetLoops(-1)
            .OnStart(() =>
            {
                _circleFeedbackGraphic.rectTransform.sizeDelta = new Vector2(targetSize, targetSize);
                _circleFeedbackGraphic.color = _circleFeedbackGraphic.color.DuplicateWithAlpha(0f);
                _circleFeedbackGraphic.transform.localScale = Vector3.one;
                _circleFeedbackGraphic.transform.SetParent(circleTarget.parent);
                _circleFeedbackGraphic.rectTransform.anchoredPosition = Vector2.zero;
                _circleFeedbackGraphic.transform.SetAsFirstSibling();
                _circleFeedbackGraphic.gameObject.SetActive(true);
            })
            .OnKill(() =>
            {
                _circleFeedbackGraphic.DOKill();
                _circleFeedbackGraphic.transform.DOKill();
                _circleFeedbackGraphic.gameObject.SetActive(false);
            });
        }
    }
}
