using System;
using UnityEngine;
namespace valnotec
{
    /// <summary>
    /// Holds flags shared by the effect components.
    /// </summary>
    public class CBaseComp : MonoBehaviour
    {
        public Boolean m_OnStart = false; // Effects start
        public Boolean m_OnEnable = false; // Effects start
        public Boolean m_EnableMessages = true;
    }
} // namespace valnotec 
