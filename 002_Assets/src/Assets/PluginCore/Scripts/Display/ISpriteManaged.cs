using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// An object whose sprites are drawn by the sprite managers, keyed by the sprites' tags.
public interface ISpriteManaged
{
	IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers);
};
