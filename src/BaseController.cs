/*
 * Provides empty virtual Init, Process and Release hooks for subclasses to override, plus a public
 * GameObject field named self.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
	public virtual void Init()
	{
	}

	public virtual void Process()
	{
	}

	public virtual void Release()
	{
	}

	public GameObject self;
}
