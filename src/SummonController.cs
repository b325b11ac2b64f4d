/*
 * Draws one summoner slot from its balance data and ownership value, and reports the summoner's
 * index to a single listener when clicked.
 */
using UnityEngine;

public class SummonController : MonoBehaviour 
{
		public delegate void DelegateParam1 (int _index);
		DelegateParam1 onSelectSummoner;
		public event DelegateParam1 OnSelectSummoner {
				// Only one listener is kept: an add is ignored while a handler is already set,
				// until it is removed.
				add {
						if (onSelectSummoner == null)
								onSelectSummoner += value;
				}
				remove {
						onSelectSummoner -= value;
				}
		}
		
		public	GameObject	fxSelected;
		public	GameObject	imgLock;
		public	UILabel		lblName;
		public	UISprite	imgSummon;
		public	UISprite	imgBg;
		public	UISprite	imgCloud;
		public	UISprite	imgGrade;
		
		GameBalanceDataManager.Summoner	summoner;
		
		void Start () 
		{
		
		}
		
		// Update is called once per frame
		void Update () 
		{
		
		}

		/// <summary>
		/// _value 0 hides the summoner sprite, and any other value shows it. Value 2 also switches
		/// the name colour, cloud and background to their "on" look and shows fxSelected. Sprite
		/// names come from the data; for example, Type 2 and Grade 3 give "summon2_3" and
		/// "grade_3".
		/// </summary>
		public void SetSummonData(GameBalanceDataManager.Summoner _summoner, string _name, int _value)
		{
				summoner = _summoner;
				if(imgSummon != null)
				{
						imgSummon.spriteName = "summon" + summoner.Type.ToString() + "_" + summoner.Grade.ToString();
						imgSummon.MakePixelPerfect();
				}
				
				if(imgGrade != null)
				{
						imgGrade.spriteName = "grade_" + summoner.Grade.ToString();
						imgGrade.MakePixelPerfect();
				}

				if(lblName != null)				{
						lblName.text = "[3d2a1a]" + _name + "[-]";
				}

			if (imgCloud != null) {
				imgCloud.spriteName = "cloud";
				}

				if(imgBg != null)
				{
					// For type 6, the background shows the "on" variant when
					// CheckAllPurchaseSummon finds every other summoner owned.
					if(summoner.Type == 6) // 프라임
						{
              if (CheckAllPurchaseSummon() == true)
                  imgBg.spriteName = "prime_bg_on";
              else
                  imgBg.spriteName = "prime_bg";
              }
              else
                  imgBg.spriteName = "bird_bg";
            }

				if(fxSelected != null)
				{
						fxSelected.SetActive(false);
				}
			
				if(imgLock != null)
				{
						imgLock.SetActive(false);
				}

				if(_value == 0) // 미소유 일때
				{
						imgSummon.gameObject.SetActive(false);
				}
				else
				{
						imgSummon.gameObject.SetActive(true);
						if(_value == 2)// 보유 일때
						{
							lblName.text = "[345aa8]" + _name + "[-]";

							if (imgCloud != null) {
								imgCloud.spriteName = "cloud_on";
							}

							if(imgBg != null)
								imgBg.spriteName = "bird_bg_on";
							
						if(fxSelected != null)
						{
							fxSelected.SetActive(true);
						}
						
							if(summoner.Type == 6) // 프라임
							{
									imgBg.spriteName = "prime_bg_select";
							}
						}
				}

				// MakePixelPerfect runs once here, after the value-2 branch may have changed the
				// background sprite.
				if (imgBg != null) {
						imgBg.MakePixelPerfect();
				}
		}

    bool CheckAllPurchaseSummon()
    {
        // Every slot except the Summon.Lion index must be nonzero for this to return true, and an
        // empty list also gives true.
        bool _isAll = true;
        int[] _summonList = Managers.UserData.UserInfor.SummonList;
        for (int i = 0; i < _summonList.Length; i++)
        {
            if (i == (int)Summon.Lion) // 라이언 제외
                continue;
            if (_summonList[i] == 0)
                _isAll = false;
        }
        return _isAll;
    }
	
		public void OnClickSummoner()
		{
				if( Managers.Audio != null )
						Managers.Audio.PlayFXSound( AudioManager.FX_SOUND.FX_BUTTONDOWN , false);
			
				if(onSelectSummoner != null)
				{
						// This reports the index of the summoner last passed to SetSummonData.
						onSelectSummoner(summoner.Index);
				}
		}
}
