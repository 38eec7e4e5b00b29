/*
 * Fades the menu panel in and out. PanelIn fills the last and best scores but shows them only for
 * a result. Both coroutines wait out the fade, so a caller that yields on them resumes once the
 * fade is done.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class UIManager : MonoBehaviour
{
    [SerializeField]
    CanvasGroup menuPanel;
    [SerializeField]
    TMPro.TextMeshProUGUI lastScoreText;
    [SerializeField]
    TMPro.TextMeshProUGUI bestScoreText;
    [SerializeField]
    float fadeDuration = 0.5f;

    public void Resset()
    {
        // Kills a running fade, so it cannot raise the alpha again after the panel is hidden.
        menuPanel.DOKill();
        menuPanel.alpha = 0;
        menuPanel.gameObject.SetActive(false);
    }

    public IEnumerator PanelIn(bool showResult)
    {
        // Both scores are read at call time, so a best score set afterwards does not show.
        lastScoreText.text = GameController.LastScore.ToString();
        bestScoreText.text = GameDataManager.TopScore.ToString();
        lastScoreText.gameObject.SetActive(showResult);
        bestScoreText.gameObject.SetActive(showResult);

        menuPanel.gameObject.SetActive(true);
        menuPanel.DOFade(1, fadeDuration).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds(fadeDuration);
    }

    public IEnumerator PanelOut()
    {
        // The panel stays active through the fade and is deactivated only after the wait.
        menuPanel.DOFade(0, fadeDuration).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds(fadeDuration);
        menuPanel.gameObject.SetActive(false);
    }
}
