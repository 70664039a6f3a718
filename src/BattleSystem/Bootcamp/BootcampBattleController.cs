/*
 * Handles attacks in the bootcamp battle. The long-press attack button starts a charge sound after
 * 0.25 seconds, stops it on cancel or release, and scales a charge indicator each frame from the
 * pressed time. On release, reticle accuracy picks a hit tier, hold time adds bonus damage, OnHit
 * is raised and an energy cost is subtracted. The blast appears at once, the target hit 0.5
 * seconds later and the energy bar update 0.25 seconds later. Start must run first, since it
 * fetches the singletons ExecuteAttack and ShowBlast use.
 */
using DG.Tweening;
using CYVANO.Common.Audio;
using CYVANO.Common.Behaviours;
using CYVANO.Common.DataStores;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Services;

using UnityEngine;


namespace CYVANO.BattleSystem.Bootcamp
{
	public class BootcampBattleController : MonoBehaviour
	{
		public delegate void BattleStateHandler(string newState);
		public event BattleStateHandler battleStateChanged;

		public delegate void HitEventHandler(string hitType, float accuracy, float damage);
		public event HitEventHandler OnHit;


		[Header("UI references:")]
		public UserEnergyBar userEnergyBar;
		public Reticle reticle;
		public BattleButtons2 battleButtons;

		public ButtonLongPress attackButton;
		public Transform attackButtonCharge;

		public TargetModel targetModel;

		public AttackResultDisplay attackResultDisplay;
		public EnergyResultDisplay energyResultDisplay;

		public GameObject blastContainer;

		public ShotsIndicator shotsIndicator;

		private DebugService debugService;

		public int lastEnergyCost = 0;
		/// <summary>
		/// The bar shows currentEnergy / maxEnergy, for example 9780 / 10000 = 0.978.
		/// </summary>
		public int maxEnergy = 10000;
		public int currentEnergy = 10000;

		private AssetManager assetManager;

		/// <summary>
		/// Stored at release so the delayed ShowHit uses the accuracy of the attack that triggered
		/// it.
		/// </summary>
		private float lastAccuracy;

		private void Start()
		{
			assetManager = Singleton<AssetManager>.instance;
			debugService = Singleton<DebugService>.instance;

			// BEHAVIOUR & INTERACTION
			InitializeUserStats();
			InitializeAttackButtons();
		}

		private void Update()
		{
			UpdateUI();
		}

		private void OnDisable()
		{
			// Remove Reticle
			reticle.Hide();
		}

		private void OnEnable()
		{
			// (Re)Show Reticle
			reticle.Show();
		}

		private void InitializeAttackButtons()
		{
			// LOCAL
			battleButtons.EnableButtons();

			if (attackButton != null)
			{
				attackButton.OnPress += delegate() {
					AttackButtonPress();
				};

				attackButton.OnCancel += delegate(int timeMs, bool ignore) {
					AttackButtonCancel(timeMs);
				};

				attackButton.OnRelease += delegate(int timeMs) {
					AttackButtonRelease(timeMs);
				};
			}
			else
			{
				Debug.LogError("No relationship configured for the attack button, please correct!");
			}
		}

		private void AttackButtonPress()
		{
			// Scheduled by name so that CancelInvoke on cancel or release can stop a charge sound
			// that has not started yet.
			Invoke("PlayCharge", 0.25f);
		}

		private void PlayCharge()
		{
			Singleton<AudioManager>.instance.Play(Sounds.WEAPON_CHARGE);
		}

		private void AttackButtonCancel(int timeMs)
		{
			CancelInvoke("PlayCharge");
			Singleton<AudioManager>.instance.Stop(Sounds.WEAPON_CHARGE);

			CancelAttack(timeMs);
		}

		private void AttackButtonRelease(int timeMs)
		{
			CancelInvoke("PlayCharge");
			Singleton<AudioManager>.instance.Stop(Sounds.WEAPON_CHARGE);

			ExecuteAttack(timeMs);
		}
		private void UpdateUI()
		{
			// Example: a pressed time of 1500 gives 0.5 + 0.5 = 1.0; from 1800 on, the clamp caps
			// the scale at 1.1.
			float scale = 0.5f + Mathf.Clamp(attackButton.PressedTime() / 3000.0f, 0.0f, 0.6f);
			attackButtonCharge.localScale = new Vector3(scale, scale, 1);
		}

		private void ExecuteAttack(int timeMs)
		{
			debugService.Log("Attack: " + timeMs + "ms, " + reticle.GetAccuracy().ToString("0.##") + " accurate");

			ShowBlast();

			Invoke("ShowHit", 0.5f);

			float accuracy = lastAccuracy = reticle.GetAccuracy();

			// What was the hit?
			string hitType;
			int damage;

			// Accuracy in thirds: below 1/3 is weak (50), below 2/3 is medium (150), otherwise
			// brutal (400).
			if (accuracy < (1f / 3f))
			{
				hitType = "Weak hit";
				damage = 50;
			}
			else if (accuracy < (2f / 3f))
			{
				hitType = "Medium hit";
				damage = 150;
			}
			else
			{
				hitType = "Brutal hit";
				damage = 400;
			}

			// The int overload of Mathf.Clamp keeps this an integer, so the division truncates.
			// For example, 1234 ms adds 123, and anything over 3000 ms adds 300.
			damage += Mathf.RoundToInt(Mathf.Clamp(timeMs, 0, 3000) / 10);

			// Dispatch Events
			if(OnHit != null)
			{
				OnHit(hitType, accuracy, damage);
			}

			// The same hold bonus is added to the cost: 1200 ms costs 100 + 120 = 220, leaving
			// 9780 of a full 10000.
			lastEnergyCost = 100 + Mathf.RoundToInt(Mathf.Clamp(timeMs, 0, 3000) / 10);
			currentEnergy -= lastEnergyCost;

			attackResultDisplay.Show(hitType, damage, new Color32(233, 155, 6, 255));

			Invoke("UpdateUserStats", 0.25f);
		}

		private void CancelAttack(int timeMs)
		{
		}

		private void InitializeUserStats()
		{
			userEnergyBar.SetEnergyLevel(1);
		}

		private void UpdateUserStats()
		{
			userEnergyBar.SetEnergyLevel((float) currentEnergy / maxEnergy);

			energyResultDisplay.Show(lastEnergyCost);
		}

		private void ShowBlast()
		{
			Sprite[] blastFrames = assetManager.GetSpriteSheet(Bundles.ASSETS2D, "Power_Blast_Pulse_Matte_Total_1024");

			var blast = SpriteAnimation.Spawn(blastFrames, blastContainer.transform, 30, true, false, true);
			// Order -1 draws the blast behind sprites at the default order 0 in the same sorting
			// layer.
			blast.GetComponent<SpriteRenderer>().sortingOrder = -1;
		}

		private void ShowHit()
		{
			targetModel.Hit(lastAccuracy);

			Singleton<AudioManager>.instance.PlayOneShot(Sounds.TARGET_HIT);
		}

		public void DisplayHitCount(int hitsDone)
		{
			shotsIndicator.SetShotsActive(hitsDone);
		}
	}
}
