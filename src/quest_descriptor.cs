/// <summary>
/// The running quest: what kind of task it sets.
/// </summary>
public class quest_descriptor
{
	public QuestType type;
}
