using UnityEngine;
using CyraRex;
using I2.Loc;

/// <summary>
/// Email invites. Each send is one batch; DataController.offerMailAvailable allows five batches in
/// a rolling day, and each batch pays the mail offer's coins while that offer is listed.
/// </summary>
public static class BatchEmailSender
{
	/// <summary>
	/// caller runs the coroutine that hides the loading cover once the mail app has opened.
	/// </summary>
	public static void sendEmailBatch(MonoBehaviour caller)
	{
		if (!DataController.instance.offerMailAvailable)
		{
			PopupController.display(ScriptLocalization.sorry, ScriptLocalization.nofreeofferleft);
			PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
			return;
		}

		LoadingController.display();
		caller.StartCoroutine(StoreController.instance.hideLoadingController());
		Sharing.EmailInvite(ScriptLocalization.invitesubject, ScriptLocalization.invitetext + " " + ApplicationController.instance.syncedData.campaignAudiR8Link);

		// Completing the mail offer stores the batch; without one the batch is stored directly.
		FreeOffer mailOffer = StoreController.instance.getOfferWithType(FreeOfferType.MAIL);
		if (mailOffer != null)
		{
			StoreController.instance.completeOffer(mailOffer);
		}
		else
		{
			DataController.instance.storeBatchEmail();
		}
	}
}
