/// <summary>
/// The two quest kinds, Collect and Crash, valued 0 and 1 by their order.
/// </summary>
public enum QuestType
{
	Collect,
	Crash
}
