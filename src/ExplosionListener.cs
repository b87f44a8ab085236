/// <summary>
/// Implemented by objects that take an amount of damage from an explosion.
/// </summary>
public interface ExplosionListener
{
	void ExplosionDamage(int damage);
}
