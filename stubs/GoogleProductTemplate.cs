// Stand-in for the billing library's product type: game_data only holds a list of them.
public class GoogleProductTemplate
{
}
