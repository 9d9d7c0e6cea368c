// Stand-in for the SpriteManager 2 plugin (SpriteRoot, PackedSprite, SpriteManager), written from the game's calls.
// A sprite keeps its size, anchor offset, colour, hidden flag and playing animation; nothing is drawn. A managed sprite
// is drawn only once a SpriteManager has taken it with AddSprite; an unmanaged one draws itself.
using System.Collections.Generic;
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	// the anchor: where the sprite's centre sits from its transform
	public Vector3 offset;
	public bool managed;
	public bool autoResize;
	public bool pixelPerfect;
	public int drawLayer;
	private ISpriteMesh mSpriteMesh;

	// the mesh the sprite draws with, made with the sprite
	public ISpriteMesh spriteMesh
	{
		get { return mSpriteMesh ?? (mSpriteMesh = new SpriteMesh()); }
	}
	public Color color = Color.white;

	private bool mHidden;
	private int mPlayingAnim = -1;
	private SpriteManager mManager;

	public SpriteManager manager
	{
		get { return mManager; }
		set { mManager = value; }
	}

	// the bottom right corner, from the transform
	public Vector2 BottomRight
	{
		get { return new Vector2(offset.x + width / 2f, offset.y - height / 2f); }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void Hide(bool tf)
	{
		mHidden = tf;
	}

	public bool IsHidden()
	{
		return mHidden;
	}

	public void PlayAnim(int index)
	{
		mPlayingAnim = index;
	}

	public void StopAnim()
	{
		mPlayingAnim = -1;
	}

	// the sprite's frame in its atlas (the whole of a placeholder image)
	public Rect GetUVs()
	{
		return new Rect(0, 0, 1, 1);
	}

	public void RevertToStatic()
	{
		mPlayingAnim = -1;
	}

	// The animation playing (-1: the static frame); read by the Player's screen.
	public int PlayingAnim
	{
		get { return mPlayingAnim; }
	}

	// Whether the sprite is on screen: enabled, on an active object, not hidden, and held by a manager when managed.
	public bool IsDrawn
	{
		get { return enabled && gameObject.activeInHierarchy && !mHidden && (!managed || mManager != null); }
	}
}

public interface ISpriteMesh
{
}

internal class SpriteMesh : ISpriteMesh
{
}

public class PackedSprite : SpriteRoot
{
}

// Batches the sprites of one atlas; here it holds them so that they draw.
public class SpriteManager : MonoBehaviour
{
	private List<SpriteRoot> mSprites = new List<SpriteRoot>();

	public void AddSprite(SpriteRoot sprite)
	{
		if (!mSprites.Contains(sprite))
		{
			mSprites.Add(sprite);
		}
		sprite.manager = this;
	}
}
