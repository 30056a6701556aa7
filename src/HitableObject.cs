using UnityEngine;

/// <summary>
/// Объект, по которому можно попасть.
/// </summary>
public interface HitableObject
{
	/// <summary>
	/// Получает попадание.
	/// </summary>
	/// <param name="damage">Урон.</param>
	void GetHit(float damage);
}
