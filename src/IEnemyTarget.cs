/*
 * Contract for damageable targets: a liveness check, damage intake, and transform and position
 * access.
 */
using UnityEngine;

public interface IEnemyTarget
{
    bool IsAlive();
    void DealDamage(float damage);
    Transform GetTransform();
    Vector3 GetPosition();
}
