/*
 * Tracks which touch is interacting with an object, and converts and tests positions against its
 * bounds.
 */
using UnityEngine;

public interface ITouchInteractiveObject
{
	bool IsBeingInteractedWith { get; set; }
	TouchInfo InteractingTouch { get; set; }
	Vector2 RelativePosition(Vector2 screenPosition);
	bool IsInsideInteractionBounds(Vector2 localPosition);
}
