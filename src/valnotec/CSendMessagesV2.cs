/*
 * Sends its message list after a delay set by m_TimedEvent, but only when every enabled rule
 * method returns true. The delay is armed by Start or OnEnable through the base class flags, or by
 * ProcessMessages. FixedUpdate counts the delay and, with m_Loop, rearms after each attempt so the
 * list repeats at that interval. With m_RemoteOnly set, FixedUpdate does nothing and
 * ProcessMessages sends at once.
 */
namespace valnotec
{
    using UnityEngine;
    using System.Reflection;
    using System.Collections.Generic;
    //---------------------------------------------------------------------------------------------
    public class CSendMessagesV2 : CBaseComp
    {
        [HideInInspector]
        public int                                  m_MessageSize       = 0;

        [HideInInspector]
        public int                                  m_RulesSize         = 0;

        public bool                                 m_Loop              = false;

        public bool                                 m_RemoteOnly        = false;

        public float                                m_TimedEvent        = 0.0f;

        private bool                                m_StartProcessing   = false;

        private float                               m_InternalTimer     = 0.0f;

        public List<ComponentMessenger.MessageData> m_Rules             = new List<ComponentMessenger.MessageData>();
        
        public List<ComponentMessenger.MessageData> m_Messages          = new List<ComponentMessenger.MessageData>();
        
        [HideInInspector]
        public bool                                 m_MessagesExpanded  = true;
        
        [HideInInspector]
        public bool                                 m_RulesExpanded     = true;
        //---------------------------------------------------------------------------------------------
        private void Start()
        {
            if (m_OnStart == true)
            {
                m_InternalTimer = m_TimedEvent;
                m_StartProcessing = true;
            }
        }
        //---------------------------------------------------------------------------------------------
        private void OnEnable()
        {
            if (m_OnEnable == true)
            {
                m_InternalTimer = m_TimedEvent;
                m_StartProcessing = true;
            }
        }
        //---------------------------------------------------------------------------------------------
        private void FixedUpdate()
        {
            if (m_RemoteOnly == false)
            {
                // The timer runs down every step, armed or not, and arming always reloads it.
                // Example: m_TimedEvent 2 with m_Loop sends about every 2 seconds; 0 with m_Loop
                // tries every fixed step.
                m_InternalTimer -= Time.deltaTime;

                if (m_StartProcessing == true && m_InternalTimer <= 0.0f)
                {
                    ForceProcessMessages();

                    // This runs whether or not the rules passed. Without looping, a blocked send
                    // is dropped rather than retried; with looping, it is tried again after the
                    // next interval.
                    if (m_Loop == true)
                    {
                        m_StartProcessing   = true;
                        m_InternalTimer     = m_TimedEvent;
                    }
                    else
                    {
                        m_InternalTimer     = 0.0f;
                        m_StartProcessing   = false;
                    }
                }
            }
        }
        //---------------------------------------------------------------------------------------------
        private bool CheckRules()
        {
            if (m_Rules.Count > 0)
            {
                // Enabled rules with a script are called in list order. Each names a public,
                // parameterless method returning bool, and the first false ends the check; an
                // empty list passes.
                for (int c = 0; c < m_Rules.Count; c++)
                {
                    if (m_Rules[c].m_Script != null && m_Rules[c].m_Enabled == true)
                    {
                        MethodInfo methodToInvoke = m_Rules[c].m_Script.GetType().GetMethod(m_Rules[c].m_Method);
                        // A name that does not resolve gives a null MethodInfo, so the call
                        // throws; a non-bool result fails the cast.
                        object returnedResult = methodToInvoke.Invoke(m_Rules[c].m_Script, null);

                        if ((bool)returnedResult == false)
                        {
                            return false;
                        }
                    }
                }
            }
            
            return true;
        }
        //---------------------------------------------------------------------------------------------
        public void ProcessMessages(string _arguments)
        {
            m_StartProcessing   = true;
            m_InternalTimer     = m_TimedEvent;

            if (m_RemoteOnly == true)
            {
                // Remote-only sends here with no delay. If a rule fails, nothing retries, since
                // FixedUpdate does nothing for remote-only components.
                ForceProcessMessages();
            }
        }
        //---------------------------------------------------------------------------------------------
        private void ForceProcessMessages()
        {
            if (CheckRules() == true)
            {
                Util.ProcessMessages(ref m_Messages);

                // Disarming here happens only on a successful send; after a timed attempt,
                // FixedUpdate sets the final state itself.
                m_InternalTimer = 0.0f;
                m_StartProcessing = false;
            }
        }
    }
}
