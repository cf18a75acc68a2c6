// Stand-in for 2D Toolkit (tk2d): sprites keep the name of the sprite shown and their colour.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string CurrentSpriteName;
	public Color color = Color.white;

	public void SetSprite(string name) { CurrentSpriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}

public class tk2dSpriteCollectionData : MonoBehaviour { }
