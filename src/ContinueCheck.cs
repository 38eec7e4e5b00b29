/*
 * Shows a countdown panel and reports by callback whether the player continued. OnContinue and
 * OnSkip set flags that the running StartCountDown loop checks each frame, and running out of time
 * counts as no.
 */
using System.Collections;
using UnityEngine;

public class ContinueCheck : MonoBehaviour
{
    [SerializeField]
    GameObject panel;
    [SerializeField]
    TMPro.TextMeshProUGUI countText;
    [SerializeField]
    int countDownSeconds = 5;

    bool isAnswered;
    bool isContinue;

    private void Start()
    {
        panel.SetActive(false);
    }

    public IEnumerator StartCountDown(System.Action<bool> onResult)
    {
        isAnswered = false;
        isContinue = false;
        panel.SetActive(true);

        float elapsed = 0;
        while (!isAnswered && elapsed < countDownSeconds)
        {
            // Shows the whole seconds left: with 5, elapsed 0 to 0.99 shows 5 and elapsed 4.5
            // shows 1.
            countText.text = (countDownSeconds - Mathf.FloorToInt(elapsed)).ToString();
            yield return null;
            // Unscaled time keeps the count running while Time.timeScale is 0.
            elapsed += Time.unscaledDeltaTime;
        }

        panel.SetActive(false);
        // isContinue stays false after a skip or a timeout.
        onResult(isContinue);
    }

    public void OnContinue()
    {
        isContinue = true;
        isAnswered = true;
    }

    public void OnSkip()
    {
        isAnswered = true;
    }
}
