// Stand-in for the Unity engine's renderers and animation components: they keep the state the game
// sets (sprite, text, colour, speed) and draw nothing.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class LineRenderer : Component
	{
		public int sortingOrder;

		public void SetPosition(int index, Vector3 position)
		{
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;

		public void SetTrigger(string name)
		{
		}
	}

	public class ParticleSystem : Component
	{
		public void Play()
		{
		}
	}
}
