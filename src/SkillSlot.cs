/// <summary>
/// Pairs a slot number with the skill id and skill level it holds; all three are set once in the
/// constructor and are read-only from outside.
/// </summary>
public class SkillSlot
{
    public int Id { get; private set; }
    public int SkillId { get; private set; }
    public int SkillLevel { get; private set; }

    public SkillSlot(int id, int skillId, int skillLevel)
    {
        this.Id = id;
        this.SkillId = skillId;
        this.SkillLevel = skillLevel;
    }
}
