using UnityEngine;

/// <summary>
/// The runner. The tutorial sets it up; there is no renderer or physics here, so setting up prints
/// a screen line.
/// </summary>
public class MainCharacter : MonoBehaviour {

	public enum CharacterState { Run, CharacterIntro, DeadAir, DeadGround }
	public CharacterState characterState;

	public int CharacterNum { get; set; }
	public int CharacterLevel { get; set; }
	public int WeaponLevel { get; set; }
	public int WeaponNum { get; set; }
	public float WeaponDelay { get; set; }
	public float WeaponDamage { get; set; }
	public float BulletSpeed { get; set; }

	public void TutorialInit() {
		Debug.Log(string.Format("character {0}_{1} ready: weapon {2} level {3}, damage {4}", CharacterNum, CharacterLevel, WeaponNum, WeaponLevel, WeaponDamage));
	}
}
