/*
 * Holds a current tower position (layer, the stage inside that layer, and a maximum layer) plus an
 * auto-battle flag; every property is read-write and no value is range-checked.
 */
using UnityEngine;
/// <summary>
///当前层信息
/// </summary>
public class NowTowerMessage
	{
		private bool m_canAutoBattle;
		private int m_layer;
		private int m_maxLayer;
		private int m_stage;
		
		/// <summary>
		/// The constructor takes maxlayer last, after stage, so check argument order at call sites.
		/// </summary>
		public NowTowerMessage (bool canAutoBattle,int layer,int stage,int maxlayer)
		{
			m_canAutoBattle = canAutoBattle;
			m_maxLayer = maxlayer;
			m_layer=layer;
			m_stage=stage;
		}
		public bool CanAutoBattle{
			get{
				return m_canAutoBattle;
			}
			set{
				m_canAutoBattle=value;
			}
		}
		/// <summary>
		/// 层数
		/// </summary>
		/// <value>The layer.</value>
		public int Layer{
			get{
				return m_layer;
			}
			set{
				m_layer=value;
			}
		}
		
		public int MaxLayer{
			get{
				return m_maxLayer;
			}
			set{
				m_maxLayer=value;
			}
		}
		
		/// <summary>
		/// 小层
		/// </summary>
		/// <value>The stage.</value>
		public int Stage{
			get{
				return m_stage;
			}
			set{
				m_stage=value;
			}
		}
	}
