/*
 * Lets one speech bubble fetch its localized text and fade by alpha, switching its GameObject off
 * at zero alpha and back on once the alpha rises above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextCloud : MonoBehaviour {
    public Text text;
    public CanvasGroup canvasGroup;
    public GameObject cloud;

    public void SetText(string textID) {
        text.text = Loc.GetText(textID);
    }

    public void SetAlpha(float alpha) {
        canvasGroup.alpha = alpha;

        // Deactivates only on the crossing to zero or below, so repeated calls with 0 do no extra
        // work.
        if (alpha <= 0 && gameObject.activeInHierarchy) {
            gameObject.SetActive(false);
        }
        if (alpha > 0 && !gameObject.activeInHierarchy) {
            // The layout group and size fitter on the cloud are recalculated before activation, so
            // the bubble is sized to its current text when it appears. The cloud object must carry
            // both components.
            VerticalLayoutGroup vert =  cloud.GetComponent<VerticalLayoutGroup>();
            vert.CalculateLayoutInputHorizontal();
            vert.CalculateLayoutInputVertical();

            ContentSizeFitter vertSize = cloud.GetComponent<ContentSizeFitter>();
            vertSize.SetLayoutHorizontal();
            vertSize.SetLayoutVertical();


            gameObject.SetActive(true);
        }
    }
}
