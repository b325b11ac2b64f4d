using UnityEngine;

/// <summary>
/// Coin tab of the shop: a tap on a tier (SendMessage("OnClickTier", index)) raises OnPurchaseCoin
/// with that tier's index.
/// </summary>
public class ShopCoinManager : MonoBehaviour {

	public delegate void DelegateParam1(int _index);
	DelegateParam1 onPurchaseCoin;
	/// <summary>
	/// Keeps only the first handler added.
	/// </summary>
	public event DelegateParam1 OnPurchaseCoin {
		add {
			if(onPurchaseCoin == null)
				onPurchaseCoin += value;
		}
		remove {
			onPurchaseCoin -= value;
		}
	}

	void OnClickTier(int _index) {
		if(Managers.Audio != null)
			Managers.Audio.PlayFXSound(AudioManager.FX_SOUND.FX_BUTTONDOWN);

		if(onPurchaseCoin != null)
			onPurchaseCoin(_index);
	}
}
