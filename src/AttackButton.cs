/*
 * Drives one skill slot button for one side, where any playerPosition other than left means the
 * right player. SetSkill loads the slot's skill from GameManager. Attack checks whether the skill
 * may be used, starts the cooldown, and either runs the skill at once or starts a cast. Update
 * counts the cooldown and the cast down each frame and runs the skill when the cast ends. The
 * button works with its side's player manager through lastUsedSkill, isCasting and the cast bar,
 * so using another skill on the same side cancels a pending cast here.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class AttackButton : MonoBehaviour
{

    protected GameManager gameManager;
    public int slotPosition;

    public string playerPosition;
    
    private Skill skill;

    protected float strikeEffectPositionShift;
    protected float strikeEffectRotationShift;
    private Image skillImageComponent;
    private Image skillCooldownBgComponent;
    private Text skillTextComponent;

    /// <summary>
    /// Seconds left before the skill can be used again; it is only counted down while canAttack is
    /// false.
    /// </summary>
    public float remainingCooldown;

    /// <summary>
    /// Seconds left in the current cast; zero or less means no cast is pending.
    /// </summary>
    private float remainingCastTime;

    /// <summary>
    /// False while a cooldown is running.
    /// </summary>
    private bool canAttack = true;


    void Awake()
    {
        this.gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        this.skillImageComponent = this.transform.Find("SkillImage").GetComponent<Image>();
        this.skillCooldownBgComponent = this.transform.Find("CooldownBg").GetComponent<Image>();
        this.skillTextComponent = this.transform.Find("CooldownText").GetComponent<Text>();
    }

    /// <summary>
    /// Reads remainingCooldown only, not canAttack.
    /// </summary>
    public bool isOnCooldown()
    {
        if (this.remainingCooldown > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Values of zero or less are ignored, so this can start a cooldown but never clear one.
    /// </summary>
    public void SetCooldown(float _remainingCooldown)
    {
        if (_remainingCooldown > 0)
        {
            this.remainingCooldown = _remainingCooldown;
            this.skillCooldownBgComponent.enabled = true;
            this.canAttack = false;
        }
    }



    /// <summary>
    /// The skill gets its side's stats here and again on each Attack. Passive skills keep the
    /// cooldown overlay and show the Passive label at font size 25; active skills hide both.
    /// </summary>
    public void SetSkill()
    {
        this.skill = gameManager.getSkillForSlot(this.slotPosition, this.playerPosition);
        if (this.skill != null)
        {

            if (this.playerPosition == "left")
            {
                skill.playerStat = this.gameManager.leftPlayerManager.stat;
            }
            else
            {
                skill.playerStat = this.gameManager.rightPlayerManager.stat;
            }

            this.skillImageComponent.enabled = true;
            this.skillImageComponent.sprite = GameManager.instance.skillsAtlas.GetSprite(this.skill.image);


            if (this.skill.skillType == Skill.SkillType.Passive)
            {
                this.skillCooldownBgComponent.enabled = true;
                this.skillTextComponent.enabled = true;

                this.skillTextComponent.text = "Passive";
                this.skillTextComponent.fontSize = 25;
            }
            else
            {
                this.skillCooldownBgComponent.enabled = false;
                this.skillTextComponent.text = "";
                this.skillTextComponent.enabled = false;
                this.skillTextComponent.fontSize = 35;
            }
        }
        else
        {
            this.skillImageComponent.enabled = false;
            this.skillCooldownBgComponent.enabled = false;
            this.skillTextComponent.text = "";
        }

        // canAttack becomes true whatever remainingCooldown holds, so Update stops counting down
        // after the slot is reloaded.
        this.canAttack = true;
    }

    void Start()
    {

    }

    void Update()
    {
        if (skill == null) return;

        // The overlay fill is remaining over full cooldown. For a 10 s skill started under a haste
        // potion, remaining is 5, so the fill starts at 0.5 and falls to 0.
        if (!this.canAttack)
        {
            this.remainingCooldown -= Time.deltaTime;
            this.skillCooldownBgComponent.fillAmount = (this.remainingCooldown / this.skill.cooldownInSeconds);
            if (this.remainingCooldown <= 0)
            {
                this.skillCooldownBgComponent.enabled = false;
                this.skillTextComponent.enabled = false;
                this.canAttack = true;
            }

        }

        if (remainingCastTime > 0f)
        {
            // An interruption flagged on the skill ends the cast without running it. The flag is
            // cleared so it does not cancel the next cast.
            if (skill.IsInterrupted())
            {
                this.skill.isInterrupted = false;
                this.remainingCastTime = 0f;
                return;
            }

            // If another skill has become this side's lastUsedSkill, this cast is cancelled. The
            // bar is hidden only when the side is no longer casting, so a newer cast keeps its
            // bar.
            if (this.playerPosition == "left")
            {
                if (this.gameManager.leftPlayerManager.lastUsedSkill != this.skill)
                {
                    this.remainingCastTime = 0f;
                    if (!this.gameManager.leftPlayerManager.isCasting)
                    {
                        this.gameManager.leftPlayerManager.HideCastBar();
                    }
                    this.skill.Interrupted(this.playerPosition);
                    return;
                }

            }
            else
            {
                if (this.gameManager.rightPlayerManager.lastUsedSkill != this.skill)
                {

                    this.remainingCastTime = 0f;

                    if (!this.gameManager.rightPlayerManager.isCasting)
                    {
                        this.gameManager.rightPlayerManager.HideCastBar();
                    }

                    this.skill.Interrupted(this.playerPosition);
                    return;
                }
            }



            // The fill grows from 0 to 1: with castTime 2 and 1.5 s left, it is 0.25.
            this.remainingCastTime -= Time.deltaTime;
            if (this.playerPosition == "left")
            {
                this.gameManager.leftPlayerManager.SetCastBarFillAmount(1f - (this.remainingCastTime / skill.castTime));
            }
            else
            {
                this.gameManager.rightPlayerManager.SetCastBarFillAmount(1f - (this.remainingCastTime / skill.castTime));
            }

            // Once remainingCastTime is at or below zero, this block is skipped on later frames,
            // so Run is called once per cast.
            if (this.remainingCastTime <= 0)
            {
                if (this.playerPosition == "left")
                {
                    this.gameManager.leftPlayerManager.HideCastBar();
                }
                else
                {
                    this.gameManager.rightPlayerManager.HideCastBar();
                }

                skill.Run(this.playerPosition);
            }
        }







    }

    /// <summary>
    /// Maps the string side to the sheet manager's enum; anything but left maps to RIGHT.
    /// </summary>
    public Item GetEquippedWeapon()
    {

        if (this.playerPosition == "left")
        {
            return this.gameManager.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT);
        }
        else
        {
            return this.gameManager.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT);
        }
    }

    public bool IsSilenced()
    {
        if (this.playerPosition == "left")
        {
            return this.gameManager.leftPlayerManager.IsSilenced();
        }

        return this.gameManager.rightPlayerManager.IsSilenced();
    }

    /// <summary>
    /// Checks run in this order: game over, own side dead, empty slot, passive skill, cooldown,
    /// mana, silence, weapon. Cooldown and missing mana play the same sound, and silence only
    /// blocks skills with a cast time.
    /// </summary>
    public void Attack()
    {
        if (this.gameManager.isGameOver) return;

        if (this.playerPosition == "left")
        {
            bool isLeftPlayerDead = this.gameManager.leftPlayerManager.IsDead();
            if (isLeftPlayerDead) return;
        }
        else
        {
            bool isRightPlayerDead = this.gameManager.rightPlayerManager.IsDead();
            if (isRightPlayerDead) return;
        }

        if (skill == null) return;


        if (skill.skillType == Skill.SkillType.Passive) return;

        if (!this.canAttack)
        {
            this.gameManager.audioManager.AbilityOnCooldown();
            return;
        }

        if(!this.skill.CheckManaRequirement(this.playerPosition))
        {
            this.gameManager.audioManager.AbilityOnCooldown();
            return;
        }

        if (this.skill.castTime > 0)
        {
            if (this.IsSilenced())
            {
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
                this.gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
                return;
            }
        }

        if (this.GetEquippedWeapon() == null)
        {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/No weapon equipped!"), 1.5f);
            this.gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/No weapon equipped!"));
            return;
        }

        this.skill.isInterrupted = false;

        bool isHasted = false;

        if (this.playerPosition == "left")
        {
            isHasted = GameManager.instance.leftPlayerManager.IsHasted();
        }
        else
        {
            isHasted = GameManager.instance.rightPlayerManager.IsHasted();
        }


        // A haste potion halves the cooldown and takes precedence over haste, which divides it by
        // 1.3; a 13 s cooldown becomes 6.5 s or 10 s. The potion check does not look at
        // playerPosition.
        if (ConsumableBuffManager.instance.IsHastePotionActive())
        {
            this.remainingCooldown = skill.cooldownInSeconds / 2f;
        }
        else if (isHasted)
        {
            this.remainingCooldown = skill.cooldownInSeconds / 1.3f;
        }
        else
        {
            this.remainingCooldown = skill.cooldownInSeconds;
        }
        // The cooldown starts when the button is pressed, not when a cast ends.
        this.canAttack = false;
        this.skillCooldownBgComponent.enabled = true;

        // Setting lastUsedSkill before the cast begins lets Update keep this cast while cancelling
        // any cast pending on another slot of the same side.
        if (this.playerPosition == "left")
        {
            this.gameManager.leftPlayerManager.lastUsedSkill = skill;
        }
        else
        {
            this.gameManager.rightPlayerManager.lastUsedSkill = skill;
        }

        if (this.playerPosition == "left")
        {
            skill.playerStat = this.gameManager.leftPlayerManager.stat;
        }
        else
        {
            skill.playerStat = this.gameManager.rightPlayerManager.stat;
        }

        // UseMana is called as the cast starts. Setting isCasting to true stops a slot cancelled
        // by this cast from hiding the bar.
        if (this.skill.castTime > 0)
        {
            this.skill.StartCasting(this.playerPosition);
            this.skill.Prepare(this.playerPosition);
            this.skill.UseMana();
            if (this.playerPosition == "left")
            {
                this.gameManager.leftPlayerManager.isCasting = true;
                this.gameManager.leftPlayerManager.SetCastBarFillAmount(0f);
                this.gameManager.leftPlayerManager.ShowCastBar();
            }
            else
            {
                this.gameManager.rightPlayerManager.isCasting = true;
                this.gameManager.rightPlayerManager.SetCastBarFillAmount(0f);
                this.gameManager.rightPlayerManager.ShowCastBar();
            }

            this.remainingCastTime = this.skill.castTime;

        }
        else
        {
            // An instant skill clears isCasting, so a slot whose cast it cancels also hides the
            // cast bar.
            if (this.playerPosition == "left")
            {
                this.gameManager.leftPlayerManager.isCasting = false;
            }
            else
            {
                this.gameManager.rightPlayerManager.isCasting = false;
            }

            skill.Run(this.playerPosition);
        }

    }

}
