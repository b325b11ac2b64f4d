using UnityEngine;

/// <summary>
/// Jewel tab of the shop: a tap on a tier (SendMessage("OnClickTier", index)) raises OnPurchaseJewel
/// with that tier's index.
/// </summary>
public class ShopJewelManager : MonoBehaviour {

	public delegate void DelegateParam1(int _index);
	DelegateParam1 onPurchaseJewel;
	/// <summary>
	/// Keeps only the first handler added.
	/// </summary>
	public event DelegateParam1 OnPurchaseJewel {
		add {
			if(onPurchaseJewel == null)
				onPurchaseJewel += value;
		}
		remove {
			onPurchaseJewel -= value;
		}
	}

	void OnClickTier(int _index) {
		if(Managers.Audio != null)
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);

		if(onPurchaseJewel != null)
			onPurchaseJewel(_index);
	}
}
