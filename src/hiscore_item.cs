/// <summary>
/// One entry of a hiscore table; player marks the player's own entry.
/// </summary>
public class hiscore_item
{
	public string name;
	public int score;
	public int face;
	public bool player;

	public void set( string _name, int _score, int _face, bool _player )
	{
		name = _name;
		score = _score;
		face = _face;
		player = _player;
	}
}
