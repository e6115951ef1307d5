/*
 * Plays the game's sound effects and music through one persistent component reached via a static
 * instance. Awake keeps the first copy, destroys any later one, and looks up child AudioSources by
 * name, so each group of sounds (music, torch, UI, steps, enemy, player, drops, doors,
 * environment) gets its own channel. Public methods pick a clip, often at random from an
 * inspector-assigned array, and play it on that group's channel. Methods that set clip and call
 * Play cut off what that channel was playing, while PlayOneShot calls layer on top. Player sounds
 * are routed by a position string, where "left" is the first player and any other value is the
 * second.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{

	/// <summary>
	/// Set by the first Awake that runs; any later copy sees it non-null and destroys itself.
	/// </summary>
	public static AudioManager instance;

	public AudioClip uiCommonClick;
	public AudioClip decorativeElementClick;

	/// <summary>
	/// Default pools for enemy sounds, used when the Enemy methods receive a null or empty array.
	/// </summary>
	public AudioClip[] enemyAttacks;
	public AudioClip[] enemyHurts;
	public AudioClip[] enemyDie;

	public AudioClip[] playerDieClips;
	public AudioClip[] playerDieClipsFemale;
	public AudioClip[] playerAttacks;
	public AudioClip[] player1Hurts;
	public AudioClip[] player2Hurts;
	public AudioClip[] player1HurtsFemale;
	public AudioClip[] player2HurtsFemale;
	public AudioClip[] playerAttacksNoHit;
	public AudioClip[] playerBlockClips;
	public AudioClip[] stepSounds;
	public AudioClip[] dropCommon;

	public AudioClip[] uiItemPositionChange;

	public AudioClip[] chestOpenClips;
	public AudioClip[] wallOpenClips;

	public AudioClip ambientMusic;
	public AudioClip ambientMusicForDailyDungeon1;
	public AudioClip ambientTorch;
	public AudioClip ambientMusicMenu;

	public AudioClip cantMoveSound;
	public AudioClip skillPickedUp;
	public AudioClip abilityOnCooldown;
	public AudioClip gemFound;
	public AudioClip playerLevelUp;

	public AudioClip skillCasting;
	public AudioClip skillUnholyMight;
	public AudioClip skillChainLightning;
	public AudioClip skillAoeHeal;
	public AudioClip skillFireball;
	public AudioClip skillMagicArrow;
	public AudioClip skillBrutalStrike;
	public AudioClip skillMakeThemBleed;
	public AudioClip skillDispel;
	public AudioClip skillSilence;
	public AudioClip skillBlind;
	public AudioClip skillCommon;
	public AudioClip skillHaste;
	public AudioClip forgeStart;

	public AudioClip drinkingPotion;
	public AudioClip chestLocked;
	public AudioClip localTeleport;

	public AudioClip altarBlessingReceived;
	
	/// <summary>
	/// Public, but Awake overwrites it with the child lookup.
	/// </summary>
	public AudioSource ambientMusicSource;
	private AudioSource ambientTorchSource;
	private AudioSource ambientMusicMenuSource;
	private AudioSource environmentSoundsSource;
	private AudioSource stepsSource;
	private AudioSource stepsSource2;
	private AudioSource uiSource;
	private AudioSource enemyAttackSource;
	private AudioSource enemyHurtSource;
	private AudioSource player1AttackSource;
	private AudioSource player2AttackSource;
	private AudioSource player1HurtSource;
	private AudioSource player2HurtSource;
	private AudioSource player1BlockSource;
	private AudioSource dropSource;
	private AudioSource doorOpenCloseSource;

	public void Awake()
	{

		// The duplicate returns at once, so it never replaces instance or the source references.
		if (instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}

		DontDestroyOnLoad(transform.gameObject);
		instance = this;
		
		// Each lookup finds an object named "AudioManager" and then a child by exact name; if a
		// child is renamed or missing, Find returns null and GetComponent throws.
		ambientMusicSource = GameObject.Find("AudioManager").transform.Find("AmbientMusic").GetComponent<AudioSource>();
		ambientTorchSource = GameObject.Find("AudioManager").transform.Find("AmbientTorch").GetComponent<AudioSource>();
		stepsSource = GameObject.Find("AudioManager").transform.Find("StepSounds").GetComponent<AudioSource>();
		stepsSource2 = GameObject.Find("AudioManager").transform.Find("StepSounds2").GetComponent<AudioSource>();
		uiSource = GameObject.Find("AudioManager").transform.Find("UI").GetComponent<AudioSource>();
		enemyAttackSource = GameObject.Find("AudioManager").transform.Find("EnemyAttack").GetComponent<AudioSource>();
		enemyHurtSource = GameObject.Find("AudioManager").transform.Find("EnemyHurt").GetComponent<AudioSource>();
		player1AttackSource = GameObject.Find("AudioManager").transform.Find("Player1Attack").GetComponent<AudioSource>();
		player2AttackSource = GameObject.Find("AudioManager").transform.Find("Player2Attack").GetComponent<AudioSource>();
		player1HurtSource = GameObject.Find("AudioManager").transform.Find("Player1Hurt").GetComponent<AudioSource>();
		player2HurtSource = GameObject.Find("AudioManager").transform.Find("Player2Hurt").GetComponent<AudioSource>();
		player1BlockSource = GameObject.Find("AudioManager").transform.Find("Player1Block").GetComponent<AudioSource>();
		dropSource = GameObject.Find("AudioManager").transform.Find("Drops").GetComponent<AudioSource>();
		environmentSoundsSource = GameObject.Find("AudioManager").transform.Find("EnvironmentSounds").GetComponent<AudioSource>();
		doorOpenCloseSource = GameObject.Find("AudioManager").transform.Find("DoorOpenCloseSounds").GetComponent<AudioSource>();

		// Preassigned so PlayAmbientTorch can call Play without setting a clip.
		ambientMusicSource.clip = ambientMusic;
		ambientTorchSource.clip = ambientTorch;
	}

	public void PlayLockedChestSound()
	{
		// The environment channel is shared, so setting clip and calling Play replaces any
		// environment sound already playing.
		environmentSoundsSource.clip = chestLocked;
		environmentSoundsSource.Play();
	}
	public void PlayLocalTeleport()
	{
		environmentSoundsSource.clip = localTeleport;
		environmentSoundsSource.Play();
	}

	public void PlayAltarBlessingReceived()
	{
		// PlayOneShot layers the blessing over whatever the environment channel is already
		// playing.
		environmentSoundsSource.PlayOneShot(altarBlessingReceived);
	}

	public void SkillPickedUp()
	{
		environmentSoundsSource.clip = skillPickedUp;
		environmentSoundsSource.Play();
	}

	public void PlayAmbientMusic()
	{
		ambientMusicSource.volume = 1;
		ambientMusicSource.clip = ambientMusic;
		ambientMusicSource.Play();
	}

	public void PlayAmbientMusicForDailyDunegon1()
	{
		// The daily dungeon track plays at 0.7; the other two music methods set volume back to 1,
		// so this lower value does not carry over.
		ambientMusicSource.volume = 0.7f;
		ambientMusicSource.clip = ambientMusicForDailyDungeon1;
		ambientMusicSource.Play();
	}

	public void PlayAmbientMusicMenu()
	{
		ambientMusicSource.volume = 1;
		ambientMusicSource.clip = ambientMusicMenu;
		ambientMusicSource.Play();
	}

	public void StopAmbientMusicMenu()
	{
		// Stops whatever track is on the shared music source, not only the menu track.
		ambientMusicSource.Stop();
	}

	public void PlayAmbientTorch()
	{
		// Plays the clip assigned in Awake.
		ambientTorchSource.Play();
	}

	public void UiCommonClick()
	{
		uiSource.volume = 1;
		uiSource.clip = uiCommonClick;
		uiSource.Play();
	}

	public void DecorativeElelmentClick()
	{
		uiSource.volume = 1;
		uiSource.clip = decorativeElementClick;
		uiSource.Play();
	}

	public void UiSkillPositionChange()
	{
		// This 0.5 volume stays on uiSource until UiCommonClick or DecorativeElelmentClick sets it
		// back to 1; AbilityOnCooldown plays at whatever volume was last set.
		uiSource.volume = 0.5f;
		// The integer Random.Range excludes its maximum, so with 3 clips the index is 0, 1 or 2;
		// an empty array gives Range(0, 0) = 0 and the index throws.
		uiSource.PlayOneShot(uiItemPositionChange[UnityEngine.Random.Range(0, uiItemPositionChange.Length)]);
	}

	public void UiItemPositionChange()
	{
		uiSource.volume = 0.5f;
		uiSource.PlayOneShot(uiItemPositionChange[UnityEngine.Random.Range(0, uiItemPositionChange.Length)]);
	}

	public void DropPickup()
	{
		dropSource.clip = dropCommon[UnityEngine.Random.Range(0, dropCommon.Length)];
		dropSource.Play();
	}

	public void StopSkillSound(string playerPosition)
	{
		var audioSource = GetPlayerAudioSourceByPosition(playerPosition);
		audioSource.Stop();
	}

	public void SkillSound(int skillId, string playerPosition)
	{
		// The player's source is stopped first, which ends the casting clip started by
		// PlayerCastingSkill.
		PlayerCastingSkillEnd(playerPosition);
		AudioClip clip = null;

		// skillCommon is the default for any id not matched below. Each id matches at most one
		// test, e.g. 7 gives skillFireball and 5 keeps skillCommon; ids 3 and 12 share
		// skillBrutalStrike, and 2 and 14 share skillAoeHeal.
		clip = skillCommon;

		if (skillId == 3)
		{
			clip = skillBrutalStrike;
		}
		if (skillId == 11)
		{
			clip = skillUnholyMight;
		}
		if (skillId== 4)
		{
			clip = skillChainLightning;
		}
		if (skillId == 2)
		{
			clip = skillAoeHeal;
		}
		if (skillId == 7)
		{
			clip = skillFireball;
		}
		if (skillId == 9)
		{
			clip = skillMagicArrow;
		}
		if (skillId == 14)
		{
			clip = skillAoeHeal;
		}
		if (skillId == 12)
		{
			clip = skillBrutalStrike;
		}
		if (skillId == 10)
		{
			clip = skillMakeThemBleed;
		}
		if (skillId == 20)
		{
			clip = skillBlind;
		}
		if (skillId == 18)
		{
			clip = skillDispel;
		}
		if (skillId == 19)
		{
			clip = skillSilence;
		}
		if (skillId == 21)
		{
			clip = skillHaste;
		}

		// clip is null only when the chosen field is unassigned; then nothing plays after the stop
		// above.
		if (clip != null)
		{
			var playerAudioSource = GetPlayerAudioSourceByPosition(playerPosition);
			playerAudioSource.clip = clip;
			playerAudioSource.Play();
		}
	}

	public void WallOpen(AudioClip openClip = null)
	{
		// A clip passed by the caller overrides the random pick from wallOpenClips.
		if(openClip != null)
        {
			doorOpenCloseSource.clip = openClip;
		}
        else
        {
			doorOpenCloseSource.clip = wallOpenClips[UnityEngine.Random.Range(0, wallOpenClips.Length)];
		}
		doorOpenCloseSource.Play();
	}
	/// <summary>
	/// Chest opens share the drop channel, so a chest sound and a drop pickup cut each other off.
	/// </summary>
	public void ChestOpen(AudioClip openClip = null)
	{
		if (openClip != null)
		{
			dropSource.clip = openClip;
		}
		else
        {
			dropSource.clip = chestOpenClips[UnityEngine.Random.Range(0, chestOpenClips.Length)];
		}
		dropSource.Play();
	}

	public void PlayerBlockWithShield()
	{
		// Blocks play on the first player's block source whichever player blocks.
		player1BlockSource.clip = playerBlockClips[UnityEngine.Random.Range(0, playerBlockClips.Length)];
		player1BlockSource.Play();
	}

	public void PlayerHurt(string playerPosition, Stat.Sex sex)
	{
		AudioSource playerAudioSource;

		// Only the exact string "left" selects the first player's hurt source and pools. Any other
		// sex value than MALE uses the female pools.
		if (playerPosition == "left")
		{
			playerAudioSource = player1HurtSource;
			if (sex == Stat.Sex.MALE)
			{
				playerAudioSource.PlayOneShot(player1Hurts[UnityEngine.Random.Range(0, player1Hurts.Length)]);
			}
			else
			{
				playerAudioSource.PlayOneShot(player1HurtsFemale[UnityEngine.Random.Range(0, player1HurtsFemale.Length)]);
			}
		}
		else
		{
			playerAudioSource = player2HurtSource;
			if (sex == Stat.Sex.MALE)
			{
				playerAudioSource.PlayOneShot(player2Hurts[UnityEngine.Random.Range(0, player2Hurts.Length)]);
			}
			else
			{
				playerAudioSource.PlayOneShot(player2HurtsFemale[UnityEngine.Random.Range(0, player2HurtsFemale.Length)]);
			}
		}
	}

	public void PlayerDie(Stat.Sex sex)
	{
		// Death sounds play as a one-shot on the first player's attack source whichever player
		// died.
		if (sex == Stat.Sex.MALE)
		{
			player1AttackSource.PlayOneShot(playerDieClips[UnityEngine.Random.Range(0, playerDieClips.Length)]);
		}
		else
		{
			player1AttackSource.PlayOneShot(playerDieClipsFemale[UnityEngine.Random.Range(0, playerDieClipsFemale.Length)]);
		}
	}

	public void PlayerCastingSkill(string playerPosition)
	{
		var audioSource = GetPlayerAudioSourceByPosition(playerPosition);

		audioSource.clip = skillCasting;
		audioSource.Play();
	}

	public void ForgeStat()
	{
		// The forge sound is fixed to the left player's source.
		var audioSource = GetPlayerAudioSourceByPosition("left");

		audioSource.PlayOneShot(forgeStart);
	}

	public void DrinkingPotion(string playerPosition)
	{
		var audioSource = GetPlayerAudioSourceByPosition(playerPosition);

		audioSource.PlayOneShot(drinkingPotion);
	}

	public void PlayerCastingSkillEnd(string playerPosition)
	{
		var audioSource = GetPlayerAudioSourceByPosition(playerPosition);

		audioSource.Stop();
	}

	public void PlayerBasicAttack(string playerPosition)
	{
		var audioSource = GetPlayerAudioSourceByPosition(playerPosition);

		audioSource.clip = playerAttacks[UnityEngine.Random.Range(0, playerAttacks.Length)];
		audioSource.Play();
	}

	public void PlayerBasicAttackNoHit(string playerPosition)
	{
		var audioSource = GetPlayerAudioSourceByPosition(playerPosition);

		audioSource.clip = playerAttacksNoHit[UnityEngine.Random.Range(0, playerAttacksNoHit.Length)];
		audioSource.Play();
	}

	/// <summary>
	/// Basic attacks, misses, casting, skills and potions all share this one source per side, so a
	/// Play call here replaces the previous clip on that side.
	/// </summary>
	private AudioSource GetPlayerAudioSourceByPosition(string playerPosition)
	{
		AudioSource audioSource;

		if (playerPosition == "left")
		{
			audioSource = player1AttackSource;
		}
		else
		{
			audioSource = player2AttackSource;
		}
		return audioSource;
	}

	public void EnemyDie(AudioClip[] dieClips = null)
	{
		// A null or empty caller array falls back to the enemyDie pool.
		if(dieClips != null && dieClips.Length > 0)
		{
			// Enemy deaths use the attack channel as a one-shot, so they overlap an attack instead
			// of cutting it.
			enemyAttackSource.PlayOneShot(dieClips[UnityEngine.Random.Range(0, dieClips.Length)]);
		}
		else
        {
			enemyAttackSource.PlayOneShot(enemyDie[UnityEngine.Random.Range(0, enemyDie.Length)]);
		}
	}

	public void EnemyAttackMiss()
	{

		// Enemy misses reuse the players' no-hit pool.
		enemyAttackSource.clip = playerAttacksNoHit[UnityEngine.Random.Range(0, playerAttacksNoHit.Length)];
		enemyAttackSource.Play();
	}

	public void EnemyAttack(AudioClip[] attackClips = null)
	{
		if(attackClips != null && attackClips.Length > 0)
		{
			enemyAttackSource.clip = attackClips[UnityEngine.Random.Range(0, attackClips.Length)];
			enemyAttackSource.Play();
		}
		else
        {
			enemyAttackSource.clip = enemyAttacks[UnityEngine.Random.Range(0, enemyAttacks.Length)];
			enemyAttackSource.Play();
		}
	}

	public void EnemyHurt(AudioClip[] hurtClips = null)
	{
		if (hurtClips != null && hurtClips.Length > 0)
		{
			enemyHurtSource.PlayOneShot(hurtClips[UnityEngine.Random.Range(0, hurtClips.Length)]);
		}
		else
        {
			enemyHurtSource.PlayOneShot(enemyHurts[UnityEngine.Random.Range(0, enemyHurts.Length)]);
		}
	}

	public void StepSound()
	{

		// Two independent random picks are layered for each step, and both may be the same clip.
		stepsSource.PlayOneShot(stepSounds[UnityEngine.Random.Range(0, stepSounds.Length)]);
		stepsSource.PlayOneShot(stepSounds[UnityEngine.Random.Range(0, stepSounds.Length)]);
	}

	public void CantMoveSound()
	{
		// Shares the steps source as a one-shot, so it overlaps step sounds.
		stepsSource.PlayOneShot(cantMoveSound);
	}

	public void AbilityOnCooldown()
	{
		// Play replaces any UI click still playing on the shared UI source.
		uiSource.clip = abilityOnCooldown;
		uiSource.Play();
	}

	public void Resurrect()
	{
		// Resurrection reuses the heal skill clip on the environment channel.
		environmentSoundsSource.clip = skillAoeHeal;
		environmentSoundsSource.Play();
	}

	public void GemFound()
	{
		environmentSoundsSource.clip = gemFound;
		environmentSoundsSource.Play();
	}

	public void PlayerLevelUp()
	{
		environmentSoundsSource.clip = playerLevelUp;
		environmentSoundsSource.Play();
	}

	public void OnGUI()
	{
		// Unity may call OnGUI several times per frame; each call is forwarded to PMT.OnGUI, in
		// every scene since this object persists.
		PMT.OnGUI();
	}
}
