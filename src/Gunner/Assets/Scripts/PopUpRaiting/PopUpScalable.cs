/*
 * Lays out a rating popup on its Canvas as fractions of the canvas pixel size, so the layout
 * follows screen resolution. OnStart stacks three panels (hierarchy children 1, 2 and 3, each 80%
 * of canvas width by 30% of its height), places the widgets inside each, and then calls Rescale.
 * Rescale reads the top, center and bot fields, which only OnStart fills, so OnStart must run
 * first. The RescaleOne and RescaleTwo overloads either centre one panel or place two panels above
 * and below the middle.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpScalable : MonoBehaviour {

	/// <summary>
	/// Assigned in OnStart and read by Rescale to choose which panels to move.
	/// </summary>
	private Image bot;
	private Image center;
	private Image top;

	// Use this for initialization
	void Start () {
		OnStart ();
	}

	public void OnStart () {
		// Example: a 1000 x 2000 pixel canvas gives 800 x 600 panels, with top at y = 600 +
		// 2000/40 = 650 and bot at -650.
		var width = GetComponent<Canvas> ().pixelRect.width;
		var height = GetComponent<Canvas> ().pixelRect.height;
		var popupWidth = width * 0.8f;
		var popupHeight = height * 0.3f;

		top = transform.GetChild (1).GetComponent<Image> ();
		top.rectTransform.anchoredPosition = new Vector2 (0f, popupHeight + height / 40);
		top.rectTransform.sizeDelta = new Vector2 (popupWidth, popupHeight);

		SetPosition (top, popupWidth, popupHeight);

		center = transform.GetChild (2).GetComponent<Image> ();
		center.rectTransform.anchoredPosition = new Vector2 (0f, 0f);
		center.rectTransform.sizeDelta = new Vector2 (popupWidth, popupHeight);

		SetPosition (center, popupWidth, popupHeight);

		bot = transform.GetChild (3).GetComponent<Image> ();
		bot.rectTransform.anchoredPosition = new Vector2(0f, -(popupHeight + height / 40));
		bot.rectTransform.sizeDelta = new Vector2 (popupWidth, popupHeight);

		SetPositionBot (bot, popupWidth, popupHeight);

		// With top and center shown, this moves them to +400 and -400 (for the example sizes) and
		// overrides the stacked positions set above; bot stays at -650.
		Rescale (true, true, false);
	}

	private void SetPosition(Image image, float width, float height) {
		// Each panel needs children in the order Text, Text, Text, Image. For an 800 x 600 panel,
		// the smile goes at (-300, 112.5), since -800/8 - 800/4 = -300, and the tick at (300, 0),
		// sized 540 x 540.
		Text smile = image.transform.GetChild (0).GetComponent<Text> ();
		smile.rectTransform.anchoredPosition = new Vector2 (-width / 8 - width / 4, height / 8 * 1.5f);
		smile.rectTransform.sizeDelta = new Vector2 (width / 4 * 0.7f, height * 0.4f);

		Text smileText = image.transform.GetChild (1).GetComponent<Text> ();
		smileText.rectTransform.anchoredPosition = new Vector2 (-width / 8 - width / 4, -height / 4);
		smileText.rectTransform.sizeDelta = new Vector2 (width / 10, height * 0.2f);

		Text text = image.transform.GetChild (2).GetComponent<Text> ();
		text.rectTransform.anchoredPosition = new Vector2 (0, 0);
		text.rectTransform.sizeDelta = new Vector2 (width / 2, height * 0.9f);

		Image tick = image.transform.GetChild(3).GetComponent<Image> ();
		tick.rectTransform.anchoredPosition = new Vector2 (width / 8 + width / 4, 0);
		tick.rectTransform.sizeDelta = new Vector2 (height * 0.9f, height * 0.9f);
	}

	private void SetPositionBot(Image image, float width, float height) {
		// The bottom panel's children run Button, Text, Image, then three Toggles at indices 3 to
		// 5.
		RectTransform buttonPanel1 = image.transform.GetChild(0).GetComponent<Button>().gameObject.transform as RectTransform;
		buttonPanel1.anchoredPosition = new Vector2 (-width / 8 - width / 4, height / 8 * 1.5f);
		buttonPanel1.sizeDelta  = new Vector2 (width / 4 * 0.7f, height * 0.4f);

		Text smileText = image.transform.GetChild (1).GetComponent<Text> ();
		smileText.rectTransform.anchoredPosition = new Vector2 (-width / 8 - width / 4, -height / 4);
		smileText.rectTransform.sizeDelta = new Vector2 (width / 10, height * 0.2f);

		Image tick = image.transform.GetChild(2).GetComponent<Image> ();
		tick.rectTransform.anchoredPosition = new Vector2 (width / 8 + width / 4, 0);
		tick.rectTransform.sizeDelta = new Vector2 (height * 0.9f, height * 0.9f);

		RectTransform toggle1 = image.transform.GetChild(3).GetComponent<Toggle> ().gameObject.transform as RectTransform;
		// The toggles sit at +height/4, 0 and -height/4. SetToggleSize receives the toggle height
		// of 30% of the panel, so its parts scale with the toggle.
		toggle1.anchoredPosition = new Vector2 (0, height / 4);
		toggle1.sizeDelta = new Vector2 (width / 2,height * 0.3f);
		SetToggleSize (image.transform.GetChild (3).GetComponent<Toggle> (), height * 0.3f, width);

		RectTransform toggle2 = image.transform.GetChild(4).GetComponent<Toggle> ().gameObject.transform as RectTransform;
		toggle2.anchoredPosition = new Vector2 (0, 0);
		toggle2.sizeDelta = new Vector2 (width / 2,height * 0.3f);
		SetToggleSize (image.transform.GetChild (4).GetComponent<Toggle> (), height * 0.3f, width);

		RectTransform toggle3 = image.transform.GetChild(5).GetComponent<Toggle> ().gameObject.transform as RectTransform;
		toggle3.anchoredPosition = new Vector2 (0, -height / 4);
		toggle3.sizeDelta = new Vector2 (width / 2,height * 0.3f);
		SetToggleSize (image.transform.GetChild (5).GetComponent<Toggle> (), height * 0.3f, width);
	}

	/// <summary>
	/// Expects child 0 to be an Image that holds the checkmark Image, and child 1 to be the label.
	/// A height of 180 gives a 144 x 144 box and shifts the label 144 to the right.
	/// </summary>
	private void SetToggleSize(Toggle toggle, float height, float width) {
		Image tickComponent1 = toggle.transform.GetChild (0).GetComponent<Image> ();
		tickComponent1.rectTransform.anchoredPosition = new Vector2 (0, -height/2);
		tickComponent1.rectTransform.sizeDelta = new Vector2 (height * 0.8f, height * 0.8f);

		Image tick1 = tickComponent1.transform.GetChild (0).GetComponent<Image> ();
		tick1.rectTransform.sizeDelta = new Vector2 (height * 0.8f, height * 0.8f);

		Text text1 = toggle.transform.GetChild (1).GetComponent<Text> ();
		text1.rectTransform.anchoredPosition = new Vector2 (height * 0.8f, 0);
		text1.rectTransform.sizeDelta  = new Vector2 (0, height * 0.8f);
	}

	/// <summary>
	/// Finds center and bot through the hierarchy instead of the cached fields, so it does not
	/// depend on OnStart.
	/// </summary>
	public void RescaleTwo () {
		var width = GetComponent<Canvas> ().pixelRect.width;
		var height = GetComponent<Canvas> ().pixelRect.height;
		var popupWidth = width * 0.8f;
		var popupHeight = height * 0.3f;

		Image center = transform.GetChild (2).GetComponent<Image> ();
		center.rectTransform.anchoredPosition = new Vector2 (0f, popupHeight*2/3);
		center.rectTransform.sizeDelta = new Vector2 (popupWidth, popupHeight);

		Image bot = transform.GetChild (3).GetComponent<Image> ();
		bot.rectTransform.anchoredPosition = new Vector2 (0f, -(popupHeight*2/3));
		bot.rectTransform.sizeDelta = new Vector2 (popupWidth, popupHeight);
	}

	public void Rescale (bool showTop, bool showCenter, bool showBot) {
		// True when at least two flags are set. The first slot gets top if shown, else center; the
		// second gets bot if shown, else center. With all three set, only top and bot move.
		// Otherwise the first shown panel, in top, center, bot order, is centred, and bot is
		// chosen when none is shown.
		if ((showTop && showCenter) || (showTop && showBot) || (showCenter && showBot)) {
			RescaleTwo(showTop? top : center, showBot? bot : center);
		} else {
			RescaleOne (showTop ? top : (showCenter? center : bot));
		}
	}

	public void RescaleTwo (Image img1, Image img2) {
		var width = GetComponent<Canvas> ().pixelRect.width;
		var height = GetComponent<Canvas> ().pixelRect.height;
		var popupWidth = width * 0.8f;
		var popupHeight = height * 0.3f;

		// For a 600-high panel, img1 goes to +400 and img2 to -400.
		img1.rectTransform.anchoredPosition = new Vector2 (0f, popupHeight*2/3);
		img1.rectTransform.sizeDelta = new Vector2 (popupWidth, popupHeight);

		img2.rectTransform.anchoredPosition = new Vector2 (0f, -(popupHeight*2/3));
		img2.rectTransform.sizeDelta = new Vector2 (popupWidth, popupHeight);
	}

	/// <summary>
	/// Also re-lays the bottom panel's widgets at the current canvas size.
	/// </summary>
	public void RescaleOne () {
		var width = GetComponent<Canvas> ().pixelRect.width;
		var height = GetComponent<Canvas> ().pixelRect.height;
		var popupWidth = width * 0.8f;
		var popupHeight = height * 0.3f;

		Image bot = transform.GetChild (3).GetComponent<Image> ();
		bot.rectTransform.anchoredPosition = new Vector2 (0f, 0);
		bot.rectTransform.sizeDelta = new Vector2 (popupWidth, popupHeight);

		SetPositionBot (bot, popupWidth, popupHeight);
	}

	/// <summary>
	/// Moves and resizes img only; its widgets keep their earlier layout.
	/// </summary>
	public void RescaleOne (Image img) {
		var width = GetComponent<Canvas> ().pixelRect.width;
		var height = GetComponent<Canvas> ().pixelRect.height;
		var popupWidth = width * 0.8f;
		var popupHeight = height * 0.3f;

		img.rectTransform.anchoredPosition = new Vector2 (0f, 0);
		img.rectTransform.sizeDelta = new Vector2 (popupWidth, popupHeight);
	}
}
