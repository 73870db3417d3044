/*
 * Base class whose virtual lifecycle hooks do nothing until overridden.
 */
using UnityEngine;

public class CBaseClass
{
	public CBaseClass()
	{
	}
	
	public virtual void Initialise()
	{
		
	}
	
	public virtual void Update()
	{
		
	}
	
	public virtual void FixedUpdate()
	{
		
	}
	
	public virtual void Destroy()
	{
		
	}
};
