/*
 * Spawns pooled dialogs under a shared UI parent and acts as a lazily found scene singleton. Each
 * Create method takes a dialog from the pool, resets its scale and parents it to dialogsParent. It
 * then records the parent's position as the panel's default and zeroes the rect offsets so the
 * dialog sits on its anchors. The level-completed and challenge dialogs are scene references that
 * Awake hides.
 */
using UnityEngine;

public class DialogMgr : MonoBehaviour {

	public RectTransform dialogsParent;

	public LevelCompletedDialog levelCompletedDialog;
	public ChallengeDialog challengeDialog;
	public ChestRewardDialog chestRewardDialog;

	private static DialogMgr instance;
		
	public GiftDialog CreateGiftDialog(){
		GiftDialog giftDialog = ObjectPool.Instance().Spawn(ObjectPool.GIFTDIALOG, dialogsParent.transform.position, Vector3.zero).GetComponent<GiftDialog>();
		giftDialog.transform.localScale = Vector3.one;
		// Passing false keeps local values instead of the world placement from the spawn, and the
		// zero offsets below then pin the rect edges to its anchors.
		giftDialog.transform.SetParent(dialogsParent.transform, false);
		giftDialog.uIPanel.defaultPosition = dialogsParent.transform.position;

		RectTransform rectTrans = giftDialog.GetComponent<RectTransform>();
		rectTrans.offsetMin = new Vector2 (0, 0);
		rectTrans.offsetMax = new Vector2 (0, 0);

		return giftDialog;
	}

	public ChestRewardDialog CreateChestRewardDialog(){
		ChestRewardDialog rewardDialog = ObjectPool.Instance().Spawn(ObjectPool.CHESTREWARDDIALOG, dialogsParent.transform.position, Vector3.zero).GetComponent<ChestRewardDialog>();
		rewardDialog.transform.localScale = Vector3.one;
		rewardDialog.transform.SetParent(dialogsParent.transform, false);
		rewardDialog.uIPanel.defaultPosition = this.dialogsParent.transform.position;

		RectTransform rectTrans = rewardDialog.GetComponent<RectTransform>();
		rectTrans.offsetMin = new Vector2 (0, 0);
		rectTrans.offsetMax = new Vector2 (0, 0);

		return rewardDialog;
	}

	public GenericDialog CreateGeneric(){
		GenericDialog genericDialog = ObjectPool.Instance().Spawn(ObjectPool.GENERICDIALOG, dialogsParent.transform.position, Vector3.zero).GetComponent<GenericDialog>();
		genericDialog.transform.localScale = Vector3.one;
		genericDialog.transform.SetParent(this.dialogsParent.transform, false);
		genericDialog.uIPanel.defaultPosition = this.dialogsParent.transform.position;

		RectTransform rectTrans = genericDialog.GetComponent<RectTransform>();
		rectTrans.offsetMin = new Vector2 (0, 0);
		rectTrans.offsetMax = new Vector2 (0, 0);

		return genericDialog;
	}

	void Awake (){
        levelCompletedDialog.Hide();
        challengeDialog.Hide();
	}

	/// <summary>
	/// The scene search runs only while instance is unset, and if nothing is found it logs and
	/// returns null, so callers get null.
	/// </summary>
	public static DialogMgr Instance()
	{
		if(!instance)  // instance is not set 
		{
			//  Find  this  Singleton  (only works if  this object  is already  in the scene!)
			instance  =  FindObjectOfType(typeof(DialogMgr))  as  DialogMgr; 
			if(!instance) // instance is still not set, means no dialog in scene
			{
				Debug.Log ("There need to be at least one active DialogMgr on the scene");
			}
		}
		return instance;
	}
}
