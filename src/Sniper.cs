/// <summary>
/// The sniper rifle. Its charged secondary shot is Weapon's, and SniperScopeDisplay shows the scope
/// while it charges.
/// </summary>
public class Sniper : Weapon
{
}
