/*
 * Serializable UnityEvent subclasses with fixed argument lists, so events with these signatures
 * can be held in serialized fields. VoidEvent takes no arguments.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class VoidEvent : UnityEvent
{
}

[System.Serializable]
public class ActorStateEvent : UnityEvent<Actor.State>
{
}

[System.Serializable]
public class ColliderEvent : UnityEvent<Collider2D>
{
}

[System.Serializable]
public class DamageEvent : UnityEvent<Health, float, Projectile, Actor>
{
}

[System.Serializable]
public class HealthEvent : UnityEvent<Health, float, Actor>
{
}

[System.Serializable]
public class SaveGameEvent : UnityEvent<SaveGame>
{
}
