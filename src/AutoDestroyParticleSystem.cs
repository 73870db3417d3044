using UnityEngine;

public class AutoDestroyParticleSystem : MonoBehaviour {

	public GameObject m_DestroyOnFinish;
	private ParticleSystem ps;
	
	private float m_Timer = 0.25f;
	
	/// <summary>
	/// Looks the particle system up by type name on the same object, so ps stays null without one
	/// and the object is never destroyed.
	/// </summary>
	void Start () {
        ps = GetComponent("ParticleSystem") as ParticleSystem;
		
		// reset timer
		m_Timer = 0.25f;
    }
	
	void  FixedUpdate ()
	{
		if ( ps != null )
		{
			// Wait for a specified period of time before confirming the particles death.
			m_Timer -= Time.deltaTime;
			if ( m_Timer <= 0.0f )
			{
				m_Timer = 0.0f;
			}
			
			if ( m_Timer <= 0.0f )
			{
				if ( !ps.IsAlive() )
				{
					if ( m_DestroyOnFinish == null )
					{
						Destroy( gameObject );
					}
					else
					{
						Destroy( m_DestroyOnFinish );
					}
				}
			}
		}
	}
}
