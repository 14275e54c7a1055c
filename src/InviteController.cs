/*
 * Runs the invite screen. It shows a share link, animates one key image per counted invite, and
 * offers share buttons that log an analytics event before passing the text and link to a sharing
 * method. display waits one frame before filling and showing the screen. When synced campaign data
 * changes and the count passes 2, the campaign is marked complete once, a car is unlocked and a
 * popup leads to the garage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CyraRex;
using I2.Loc;

public class InviteController : MonoBehaviour
{

	public GameObject container;
	public Image[] keyOn;
	public Text linkText;
	public InviteAppIcon[] appIcons;

	private static InviteController _instance;



	public void buttonCloseClicked ()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		hide ();
	}

	public void buttonCopyClicked ()
	{
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		// Copies whatever the link label shows, which displayDelayed set from the synced data.
		General.setClipboard (linkText.text);
		hide ();
	}

	public void buttonEmailClicked ()
	{
		CyraRex.Analytics.LogEvent ("INVITE", "Clicked", "Email for Audi");
		BatchEmailSender.sendEmailBatch (this);
	}

	public void buttonFacebookClicked ()
	{
		CyraRex.Analytics.LogEvent ("INVITE", "Clicked", "Facebook");
		Sharing.FacebookInvite ("https://fb.me/APP_LINK_ID", "http://images.example/static/img/fbpreview.jpg");
	}

	public void buttonGooglePlusClicked ()
	{
		CyraRex.Analytics.LogEvent ("INVITE", "Clicked", "GooglePlus");
		Sharing.GooglePlusShare (ScriptLocalization.invitetext, ApplicationController.instance.syncedData.campaignAudiR8Link);
	}
	
	public void buttonOtherClicked ()
	{
		CyraRex.Analytics.LogEvent ("INVITE", "Clicked", "Other");
		Sharing.Others (ScriptLocalization.invitetext + " " + ApplicationController.instance.syncedData.campaignAudiR8Link); 
	}
	
	public void buttonTwitterClicked ()
	{
		CyraRex.Analytics.LogEvent ("INVITE", "Clicked", "Twitter");
		Sharing.TwitterShare (ScriptLocalization.invitetext, ApplicationController.instance.syncedData.campaignAudiR8Link);
	}
	
	public void buttonWhatsappClicked ()
	{
		CyraRex.Analytics.LogEvent ("INVITE", "Clicked", "Whatsapp");
		Sharing.WhatsappShare (ScriptLocalization.invitetext + " " + ApplicationController.instance.syncedData.campaignAudiR8Link);
	}

	private void campaignsChanged ()
	{
        // The completed flag makes this run once: at a count of 3 or more it fires, and later
        // changes are ignored.
        if (ApplicationController.instance.syncedData.campaignAudiR8Count > 2 && !DataController.instance.campaignAudiR8Completed)
        {
            DataController.instance.campaignAudiR8Completed = true;
            ApplicationController.getCarWithModel("audi_r8").isPurchased = true;
            // %1 in the message is replaced by 3, the smallest count that passes the check above.
            PopupController.display(ScriptLocalization.congratulations, ScriptLocalization.unlockedcarwithinvites.Replace("%1", "3"));
            PopupController.addButton(ScriptLocalization.ok, delegate {
                hide();
                MenuController.instance.displaySelectedCarModelInGarage("audi_r8");
            }, PopupButtonColor.YELLOW);
        }
    }

	/// <summary>
	/// Static entry point that runs the coroutine on the scene instance, so one must exist.
	/// </summary>
	public static void display ()
	{
		instance.StartCoroutine (instance.displayDelayed ());
	}

	public IEnumerator displayDelayed ()
	{
		yield return new WaitForEndOfFrame ();
		container.SetActive (true);
		instance.linkText.text = ApplicationController.instance.syncedData.campaignAudiR8Link;
		updateKeyCount ();
        updateAppIcons ();
		CyraRex.Analytics.LogScreen ("Invite for Audi");
	}

	public void hide ()
	{
		container.SetActive (false);
	}

	public static InviteController instance 
	{
		get 
		{
			if (_instance == null) 
			{
				_instance = FindObjectOfType <InviteController> ();
			}
			return _instance;
		}
	}


	public static bool isOpen
	{
		get
		{
			return instance.container.activeSelf;
		}
	}

	/// <summary>
	/// Subscription follows the enabled state, so campaign changes are handled only while this
	/// object is enabled.
	/// </summary>
	void OnDisable ()
	{
		SyncedData.campaignsChanged -= campaignsChanged;
	}

	void OnEnable ()
	{
		SyncedData.campaignsChanged += campaignsChanged;
	}

	public void updateAppIcons ()
	{
		foreach (var each in appIcons) 
		{
			// Email also needs the synced mailInviteEnabled flag; every other method depends only
			// on availability.
			if (each.method == SharingMethod.EMAIL) 
			{
				each.gameObject.SetActive (ApplicationController.instance.syncedData.mailInviteEnabled && Sharing.isMethodAvailable (each.method));
			}
			else
			{
				each.gameObject.SetActive (Sharing.isMethodAvailable (each.method));
			}
		}
	}

	public void updateKeyCount ()
	{
		StartCoroutine (updateKeyCountAnimation ());
	}

	/// <summary>
	/// Keys fill one after another, 0.3 s each, and the loop runs 0.3 s per key image. With 5
	/// images and a count of 2 it runs 1.5 s: key 0 fills from 0 to 0.3 s and key 1 from 0.3 to 0.6
	/// s, each shrinking from double size. Lerp clamps its factor, so a key stays empty at double
	/// size until its slot.
	/// </summary>
	private IEnumerator updateKeyCountAnimation ()
	{
		float startTime = Time.time;
		float duration = 0.3f;
		float endTime = startTime + duration * keyOn.Length;
		// The count is capped at the number of key images, so extra invites never index past the
		// array; images past the count are left untouched.
		int codeCount = Mathf.Min (ApplicationController.instance.syncedData.campaignAudiR8Count, keyOn.Length);
		while (Time.time <= endTime) 
		{
			for (var i = 0; i < codeCount; i ++) 
			{
				keyOn [i].fillAmount = Mathf.Lerp (0, 1, (Time.time - startTime - i * duration) / duration);
				keyOn [i].rectTransform.localScale = Vector3.Lerp (Vector3.one * 2, Vector3.one, (Time.time - startTime - i * duration) / duration);
			}
			yield return new WaitForEndOfFrame ();
		}
		// After the loop the counted keys are set to full fill and normal scale, so a late final
		// frame cannot leave one partly filled.
		for (var i = 0; i < codeCount; i ++) 
		{
			keyOn [i].fillAmount = codeCount <= i ? 0 : 1;
			keyOn [i].rectTransform.localScale = Vector3.one;
		}
	}

	[System.Serializable]
	public class InviteAppIcon
	{
		public SharingMethod method;
		public GameObject gameObject;
	}

}
