using UnityEngine;
using UnityEngine.UI;

public class PopupClick : MonoBehaviour {

	private int count;

	public Canvas popup;
	public Canvas main;
	public Image imgTop;
	public Image imgCenter;
	public Image imgBot;
	public PopUpScalable script;
    public CheckMarkClick scriptResult;

	private bool isVote,isActivate1 = true, isActivate2 = true, isActivate3 = true;

	public void Resume () {
		isVote = false;
		isActivate1 = true;
		isActivate2 = true;
		isActivate3 = true;
		imgTop.gameObject.SetActive (true);
		imgCenter.gameObject.SetActive (true);
		imgBot.gameObject.SetActive (true);
		script.OnStart ();
        ClickBot();
	}

	public void OnClick () {

		if (isActivate1) {
			isActivate1 = false;
			imgTop.gameObject.SetActive(false);
			script.Rescale (isActivate1, isActivate2, isActivate3);
			Vote ();
		} else if (isActivate2) {
			isActivate2 = false;
			imgCenter.gameObject.SetActive(false);
			script.Rescale (isActivate1, isActivate2, isActivate3);
			Vote();
		} else if (isActivate3) {
			isActivate3 = false;
			imgBot.gameObject.SetActive(false);
			Vote();
		}


		Debug.Log ("canvas click");
	}

	public void ClickTop () {
		isActivate3 = false;
		isActivate1 = false;
		imgTop.gameObject.SetActive(false);
		script.Rescale (isActivate1, isActivate2, isActivate3);
		if (!isActivate3 && !isActivate2) {
			Vote ();
		}
	}

	public void ClickCenter () {
		isActivate3 = false;
		isActivate2 = false;
		imgCenter.gameObject.SetActive(false);
		script.Rescale (isActivate1, isActivate2, isActivate3);
		if (!isActivate1 && !isActivate3) {
			Vote ();
		}
	}

	public void ClickBot () {
		isActivate3 = false;
		imgBot.gameObject.SetActive(false);
		script.Rescale (isActivate1, isActivate2, isActivate3);
		if (!isActivate1 && !isActivate2) {
			Vote ();
		}
	}

	public void Vote() {
		isActivate3 = false;
		imgBot.gameObject.SetActive(false);
		script.Rescale (isActivate1, isActivate2, isActivate3);
		if (!isActivate1 && !isActivate2 && !isActivate3) {
			popup.gameObject.SetActive (false);
			main.gameObject.SetActive (true);
		}
	}

	public void SetStatusVote () {
		isVote = true;
	}

	public void IncreaseCount() {
		count++;
	}
}
