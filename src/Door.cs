/*
 * Controls a door that opens on click, with a key, from outside (as DoorLever does), or once every
 * enemy in a list has died. Open and Close set the doorData flags at once and start a DOTween move
 * or rotation chosen by openDirection. isMoving is cleared only in that tween's completion
 * callback, and OnMouseDown ignores clicks while it is set. KEY doors open through UseKey, which
 * checks the item id that OnKeyAssigned sets. Enemy-gated doors count deaths through the static
 * BaseEnemy.enemyDeadEvent and unsubscribe on destroy, because that event outlives any one door.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DunGen;
using I2.Loc;
using UnityEngine;
using UnityEngine.Analytics;

public class Door : MonoBehaviour, IKeyLock
{
	/// <summary>
	/// OnMouseDown opens only CLICK doors; KEY and LEVER doors just report that they are locked.
	/// </summary>
	public enum OpenType
	{
		CLICK,
		KEY,
		LEVER,
		MULTIPLE_KEY
	}

	/// <summary>
	/// Selects the motion. Plain modes tween to fixed local values, while the RELATIVE and
	/// PROCEDURAL modes tween by an offset from the current pose, so each Open must be paired with
	/// a Close to get back to the start.
	/// </summary>
	public enum OpenDirection
	{
		VERTICAL,
		HORIZONTAL,
		HORIZONTAL_SLIDE_LEFT,
		HORIZONTAL_RELATIVE,
		HORIZONTAL_SLIDE_LEFT_RELATIVE,
		HORIZONTAL_RELATIVE_OTHER_SIDE,
		HORIZONTAL_SLIDE_PROCEDURAL,
		VERTICAL_PROCEDURAL
	}

	/// <summary>
	/// isOpened flips as soon as Open or Close starts; isMoving stays true until the tween
	/// completes.
	/// </summary>
	[Serializable]
	public struct DoorData
	{
		public bool isOpened;

		public bool isMoving;
	}

	public OpenType openType;

	/// <summary>
	/// The item id that UseKey accepts; OnKeyAssigned overwrites it from the key's name.
	/// </summary>
	public int requiredItemId;

	public OpenDirection openDirection;

	public DoorData doorData;

	private GameManager gameManager;

	/// <summary>
	/// Tween duration in seconds, used by both Open and Close.
	/// </summary>
	public float moveTime = 3.3f;

	public AudioClip openSound;

	public AudioClip closeSound;

	public AudioClip lockedSound;

	private AudioSource audioSource;

	/// <summary>
	/// Enemies whose deaths open the door; AddEnemies can extend the list at runtime.
	/// </summary>
	public List<BaseEnemy> enemiesToKillForOpen = new List<BaseEnemy>();

	/// <summary>
	/// Counts listed enemies seen dying; EnemyDead compares it with the list's size.
	/// </summary>
	private int requiredEnemiesKilled;

	/// <summary>
	/// When analyticsType is "ChallengeLevelCompleted", Open sends a custom analytics event with
	/// analyticsData as the level.
	/// </summary>
	[Header("Analytics")]
	public string analyticsType = "";

	public string analyticsData = "";

	private void Awake()
	{
		// Needs a scene object named GameManager; if Find returns null, the GetComponent call
		// throws.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// The door's own AudioSource is reused for the open, close and locked clips, so a new
		// sound cuts off the one playing.
		audioSource = base.transform.GetComponent<AudioSource>();
	}

	private void Start()
	{
		// The kill event is subscribed once the list has enemies, here or in AddEnemies, whichever
		// comes first; removing first keeps it to one subscription.
		if (enemiesToKillForOpen.Count > 0)
		{
			BaseEnemy.enemyDeadEvent -= EnemyDead;
			BaseEnemy.enemyDeadEvent += EnemyDead;
		}
	}

	private void OnDestroy()
	{
		// The event is static, so without this a destroyed door would still be called on every
		// death.
		BaseEnemy.enemyDeadEvent -= EnemyDead;
	}

	/// <summary>
	/// Used by DoorLever for spawned daily-dungeon enemies. Removing the handler before adding it
	/// keeps a single subscription even after repeated calls.
	/// </summary>
	public void AddEnemies(List<BaseEnemy> _enemiesToAdd)
	{
		BaseEnemy.enemyDeadEvent -= EnemyDead;
		BaseEnemy.enemyDeadEvent += EnemyDead;
		enemiesToKillForOpen.AddRange(_enemiesToAdd);
	}

	/// <summary>
	/// Receives every enemy death in the scene, but only listed enemies raise the count. Example:
	/// with 3 listed, two listed deaths and one unlisted leave the count at 2; the third listed
	/// death makes it 3 &gt;= 3 and opens the door.
	/// </summary>
	public void EnemyDead(BaseEnemy _enemy)
	{
		if (enemiesToKillForOpen.Contains(_enemy))
		{
			requiredEnemiesKilled++;
		}
		if (requiredEnemiesKilled >= enemiesToKillForOpen.Count)
		{
			// Unsubscribing before Open stops later deaths from calling Open again.
			BaseEnemy.enemyDeadEvent -= EnemyDead;
			Open();
		}
	}

	public void PlayOpenSound()
	{
		audioSource.clip = openSound;
		audioSource.Play();
	}

	public void PlayCloseSound()
	{
		audioSource.clip = closeSound;
		audioSource.Play();
	}

	public void PlayLockedSound()
	{
		audioSource.clip = lockedSound;
		audioSource.Play();
	}

	/// <summary>
	/// Returns true only for a KEY door whose required id matches the item. Every other case posts
	/// a chat line and floating text and returns false, leaving the door shut. It does not check
	/// whether the door is already open.
	/// </summary>
	public bool UseKey(Item item)
	{
		if (openType == OpenType.KEY)
		{
			if (item.id == requiredItemId)
			{
				gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/x key used"), item.name));
				Open();
				return true;
			}
			PlayLockedSound();
			gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/This key does not fit in the lock."));
			FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/This key does not fit in the lock."), 1.5f);
			return false;
		}
		gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/This door does not require a key."));
		FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/This door does not require a key."), 1.5f);
		return false;
	}

	/// <summary>
	/// Sets the open pose with no tween or sound, then marks the door opened. The procedural modes
	/// move by their opening offset; VERTICAL falls into the final branch, which moves local Z to
	/// -3.4.
	/// </summary>
	public void SetToOpenedState()
	{
		if (openDirection == OpenDirection.HORIZONTAL)
		{
			base.transform.localEulerAngles = new Vector3(base.transform.localEulerAngles.x, -125f, base.transform.localEulerAngles.z);
		}
		else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT)
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2.3f);
		}
		else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT_RELATIVE)
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2.3f);
		}
		else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE)
		{
			base.transform.localEulerAngles = new Vector3(base.transform.localEulerAngles.x, 110f, base.transform.localEulerAngles.z);
		}
		else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE_OTHER_SIDE)
		{
			base.transform.localEulerAngles = new Vector3(base.transform.localEulerAngles.x, -110f, base.transform.localEulerAngles.z);
		}
		else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_PROCEDURAL)
		{
			base.transform.localPosition += new Vector3(2.3f, 0f, 0f);
		}
		else if (openDirection == OpenDirection.VERTICAL_PROCEDURAL)
		{
			base.transform.localPosition += new Vector3(0f, 3.5f, 0f);
		}
		else
		{
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -3.4f);
		}
		doorData.isOpened = true;
	}

	public void Open()
	{
		// Sent whenever this door opens, whether by click, key, lever or enemy deaths.
		if (analyticsType == "ChallengeLevelCompleted")
		{
			Analytics.CustomEvent("ChallengeLevelCompleted", new Dictionary<string, object> { 
			{
				"level",
				(object)analyticsData
			} });
		}
		// Both flags are set before the tween starts, so isOpened is already true while the door
		// is still moving.
		PlayOpenSound();
		doorData.isMoving = true;
		doorData.isOpened = true;
		if (openDirection == OpenDirection.HORIZONTAL)
		{
			// Rotates to an absolute local Y of -125 degrees and zeroes X and Z.
			base.transform.DOLocalRotate(new Vector3(0f, -125f, 0f), moveTime).OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT)
		{
			base.transform.DOLocalMoveZ(-2.3f, moveTime).OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE)
		{
			// Adds 110 degrees to the current Y rotation; Close subtracts the same amount.
			base.transform.DOLocalRotate(new Vector3(0f, 110f, 0f), moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE_OTHER_SIDE)
		{
			base.transform.DOLocalRotate(new Vector3(0f, -110f, 0f), moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT_RELATIVE)
		{
			base.transform.DOLocalMoveZ(-2.3f, moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_PROCEDURAL)
		{
			// Moves 2.3 units along local X from wherever the door stands, for example from x=1 to
			// x=3.3; Close moves it back by -2.3.
			base.transform.DOLocalMoveX(2.3f, moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.VERTICAL_PROCEDURAL)
		{
			base.transform.DOLocalMoveY(3.5f, moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else
		{
			// The fallback slides local Z to an absolute -3.4.
			base.transform.DOLocalMoveZ(-3.4f, moveTime).OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
	}

	/// <summary>
	/// Reverses Open: absolute modes tween back to zero, and relative modes move by the negated
	/// offset. It does not check isOpened, so relative modes always move by their offset from the
	/// current pose.
	/// </summary>
	public void Close()
	{
		PlayCloseSound();
		doorData.isMoving = true;
		doorData.isOpened = false;
		if (openDirection == OpenDirection.HORIZONTAL)
		{
			base.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), moveTime).OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT)
		{
			base.transform.DOLocalMoveZ(0f, moveTime).OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE)
		{
			base.transform.DOLocalRotate(new Vector3(0f, -110f, 0f), moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_RELATIVE_OTHER_SIDE)
		{
			base.transform.DOLocalRotate(new Vector3(0f, 110f, 0f), moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_LEFT_RELATIVE)
		{
			base.transform.DOLocalMoveZ(2.3f, moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.HORIZONTAL_SLIDE_PROCEDURAL)
		{
			base.transform.DOLocalMoveX(-2.3f, moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else if (openDirection == OpenDirection.VERTICAL_PROCEDURAL)
		{
			base.transform.DOLocalMoveY(-3.5f, moveTime).SetRelative().OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
		else
		{
			// -0f equals 0, so this returns local Z to the origin.
			base.transform.DOLocalMoveZ(-0f, moveTime).OnComplete(delegate
			{
				doorData.isMoving = false;
			});
		}
	}

	/// <summary>
	/// Ignores clicks over UI, clicks from more than 5.5 units away, and any click while the door
	/// moves. A click never closes an opened door of any type.
	/// </summary>
	private void OnMouseDown()
	{
		if (gameManager.IsPointerOverUIObject() || Vector3.Distance(base.transform.position, gameManager.playerPrefab.transform.position) > 5.5f)
		{
			return;
		}
		if (!doorData.isMoving)
		{
			if (openType == OpenType.CLICK && !doorData.isOpened)
			{
				Open();
			}
			else if (openType == OpenType.KEY)
			{
				if (!doorData.isOpened)
				{
					PlayLockedSound();
					gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You need a key to open this door."));
					FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You need a key to open this door."), 1.5f);
				}
			}
			else if (openType == OpenType.LEVER && !doorData.isOpened)
			{
				PlayLockedSound();
				gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/The door is locked."));
				FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The door is locked."), 1.5f);
			}
		}
	}

	public void OnKeyAssigned(Key key, KeyManager manager)
	{
		requiredItemId = Convert.ToInt32(key.Name);
	}
}
