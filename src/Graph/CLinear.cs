/*
 * Holds a keyframe track of Vector4 values. Keys are added in time order, and CalculatePercentages
 * turns their times into fractions of the longest time. Update advances the play time and
 * interpolates linearly between the two keys around it. It records the key index and the
 * in-between fraction in KeyData.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Graph
{
	[System.Serializable]
	public class CLinear 
	{
		public class Key
		{
			public Vector4 m_Data;
			public double m_Time;
			public double m_Percent;
		};

		public class KeyData
		{
			public int m_iID;
			public float m_Percentage;
		};
	
		public List<Key> m_pTable = new List<Key>();
		private double m_MaxTime;
		private KeyData m_KeyData = new KeyData();
		private bool m_Loopable = true;
		private bool m_DeleteWhenFinished = true;
		private bool m_Delete;
		private double m_TimeThroughAnim;
	
		public List<Key> Table
		{
			get{return m_pTable;}
		}
		public double MaxTime
		{
			get{return m_MaxTime;}
		}
		
		public KeyData KeyDataPtr
		{
			get{return m_KeyData;}
		}
		
		public bool Loopable
		{
			get{return m_Loopable;}
			set{m_Loopable = value;}
		}
		
		public bool DeleteWhenFinished
		{
			get{return m_DeleteWhenFinished;}
			set{m_DeleteWhenFinished = value;}
		}
		
		public bool Delete
		{
			get{return m_Delete;}
		}
		
		public double TimeThroughAnim
		{
			get{return m_TimeThroughAnim;}
			set{m_TimeThroughAnim = value;}
		}

		public void Add(Vector4 _value, double _time)
		{
			Key temp = new Key();
			temp.m_Data = _value;
			temp.m_Time = _time;
			m_pTable.Add(temp);

			// The table is never sorted, and GetValueAtPercent scans adjacent pairs, so keys must
			// arrive in ascending time.
			if(_time >= m_MaxTime)
			{
				m_MaxTime = _time;
			}
		}

		/// <summary>
		/// Must run after the last Add and before any lookup, or every m_Percent stays 0; keys at
		/// 0, 1 and 4 give 0, 0.25 and 1.
		/// </summary>
		public void CalculatePercentages()
		{
			double inverseMaxTime = 1.0d/m_MaxTime;
			
			for(int i = 0; i < m_pTable.Count; ++i)
			{
				Key key = m_pTable[i];
				key.m_Percent = key.m_Time * inverseMaxTime;
			}
		}
		
		public void Update(float _time, ref Vector4 _value)
		{
			m_TimeThroughAnim += _time;
			// A looping track restarts at 0 without carrying the overshoot: with a max of 2, 1.9
			// plus 0.3 gives 0, not 0.2.
			if(m_TimeThroughAnim >= m_MaxTime)
			{
				if(Loopable)
				{
					m_TimeThroughAnim = 0;
				}
				else
				{
					m_TimeThroughAnim = m_MaxTime;
					if(DeleteWhenFinished)
					{
						m_Delete = true;
					}
				}
			}
			
			double percent = (1.0d / m_MaxTime) * m_TimeThroughAnim;
			GetValueAtPercent(percent, ref _value);
		}	

		public void GetValueAtPercent(double percent, ref Vector4 value)
		{
			// An empty table leaves value unchanged.
			if(m_pTable.Count == 0)
			{
				return;
			} 
			else if(percent <= 0.0d)
			{
   				value = m_pTable[0].m_Data;
   				m_KeyData.m_iID = 0;
   				return;
			} 
			else if(percent >= 1.0d) 
			{
		        value = m_pTable[m_pTable.Count - 1].m_Data;
		        m_KeyData.m_iID = m_pTable.Count - 1;
		        return;
			}
			
			Key first = null;
			Key second = null;
		    for(int i = 0; i < m_pTable.Count-1; ++i)
		    {
		        first = m_pTable[i];
		        second = m_pTable[i+1];
		        // Example: with percents 0, 0.25 and 1, a percent of 0.5 picks pair 1, and
		        // CalcFinalValue gets (0.5-0.25)/0.75 ≈ 0.333.
		        if(percent >= first.m_Percent && percent <= second.m_Percent)
		        {
		            this.m_KeyData.m_iID = i; 
		            this.CalcFinalValue(ref percent, ref first, ref second, ref value);
		            return;
		        }
		    }			
		}
	
		private void CalcFinalValue(ref double percent, ref Key first, ref Key second, ref Vector4 value)
		{
	    	float inverseSpan = (float)(1.0 /(second.m_Percent - first.m_Percent));
		    float percentage = (float)((percent - first.m_Percent) * inverseSpan);
			this.m_KeyData.m_Percentage = percentage;
		    value.x = Mathf.Lerp(first.m_Data.x, second.m_Data.x, percentage);
		    value.y = Mathf.Lerp(first.m_Data.y, second.m_Data.y, percentage);
		    value.z = Mathf.Lerp(first.m_Data.z, second.m_Data.z, percentage);
		    value.w = Mathf.Lerp(first.m_Data.w, second.m_Data.w, percentage);
		}
	
		public int CurrentKeyID()
		{
			return m_KeyData.m_iID ;
		}
	
		public bool Finished()
		{
			if(Table.Count == 0)
			{
				return true;
			}
			
			// A looping track is reset to 0 by Update on reaching max, so this stays false for it
			// once keys exist.
			if(m_TimeThroughAnim >= m_MaxTime)
			{
				return true;
			}
			
			return false;
		}
	
		/// <summary>
		/// Loopable, DeleteWhenFinished and KeyData keep their values.
		/// </summary>
		public void Clear()
		{
			m_TimeThroughAnim = 0;
			m_MaxTime = 0;
			m_Delete = false;
			m_pTable.Clear();
		}

	}
}
