/*
 * Gathers every Block and BonusBox in the scene and links each block fragment back to this manager
 * and its block. It also derives the per-unit destruction increment for DestructionSystem. After
 * setup it answers questions about physics: whether blocks, bonus boxes and fragments have all
 * come to rest, whether any bonus is still flying, and whether anything remains inside the
 * camera's constraint area. Awake must run before init or initBonusBox, because it creates the
 * bonus and broken-mesh lists those methods append to.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockManager : MonoBehaviour 
{
	[HideInInspector]
	public List<Block> m_blocks = new List<Block>();
	private static BlockManager m_Instance;
	[HideInInspector]
	public List<BonusBox> m_bonusBoxes;
		
	[HideInInspector]
	public List<GameObject> m_brokenBlocks;
	/// <summary>
	/// Set to the given y minus 15. Broken meshes are parked 50 above this value.
	/// </summary>
	private float m_deactivationBodyPosY;
	
	/// <summary>
	/// A body counts as still moving when its linear speed exceeds m_sleepVelocity or its angular
	/// speed exceeds m_sleepAVelocity.
	/// </summary>
	public float m_sleepVelocity = 1.0f;
	public float m_sleepAVelocity = 0.4f;
	
	public static BlockManager getInstance()
	{
		return m_Instance;
	}
	
	private void initSingleton()
	{
		if( !m_Instance )
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	void Awake () 
	{
		initSingleton();
		
		m_bonusBoxes = new List<BonusBox>();
		m_brokenBlocks = new List<GameObject>();
	}
	
	/// <summary>
	/// Each call appends, so calling it twice lists every block twice.
	/// </summary>
	public void init()
	{		
		Block[] blocks = FindObjectsOfType(typeof(Block)) as Block[];
		int destructionCount = 0;
		foreach (Block block in blocks) 
		{
			m_blocks.Add( block );	
			block.m_blockManager = this;
			if( block.m_meshBroken )
				m_brokenBlocks.Add( block.m_meshBroken );
			
			// Set Strength on block fragments
			for( int i = 0; i < block.m_fragList.Count; ++i )
			{
				// Fragments inherit the parent block's damage settings with some scaling: strength
				// fixed at 100, level damage doubled, impact delta times 0.4, dynamic self-impact
				// values times 0.7. For example, a parent level damage of 10 gives each fragment
				// 20.
				DamageController damageController = block.m_fragList[i].GetComponent<DamageController>();
				if( damageController )
				{					
					damageController.m_strength = 100.0f;
					damageController.m_levelDamage = block.m_damageController.m_levelDamage * 2.0f;
					damageController.m_impactDeltaDamage = block.m_damageController.m_impactDeltaDamage * 0.4f;
					damageController.m_impactMinVelocity = block.m_damageController.m_impactMinVelocity;
					damageController.m_selfImpactGroundDeltaDamage = block.m_damageController.m_selfImpactGroundDeltaDamage;
					damageController.m_selfImpactDynDeltaDamage = block.m_damageController.m_selfImpactDynDeltaDamage * 0.7f;
					damageController.m_selfImpactDynMinCForce = block.m_damageController.m_selfImpactDynMinCForce * 0.7f;
					damageController.m_data = block.m_fragList.Count - 1;
				}
				BlockFragment blockFragment = block.m_fragList[i].GetComponent<BlockFragment>();
				if( blockFragment != null )
				{
					blockFragment.m_blockManager = this;
					blockFragment.m_block = block;
				}
			}
			
			// Weights by object name. One "glass", one "metal" and one other block with a broken
			// mesh give 2+1+5=8, so the increment becomes 100/8=12.5. With no blocks the float
			// division yields positive infinity rather than throwing.
			switch( block.name )
			{
			 	case "glass": destructionCount += 2; break;
				case "metal": destructionCount += 1; break;
				default: if( block.m_meshBroken ) destructionCount += 5; else destructionCount += 2; break;
			}
		}
		
		DestructionSystem.getInstance().m_valueIncrement = 100.0f/destructionCount;
	}
	
	public void initBonusBox()
	{		
		BonusBox[] boxes = FindObjectsOfType(typeof(BonusBox)) as BonusBox[];
		
		foreach (BonusBox box in boxes) 
		{
			m_bonusBoxes.Add( box );	
			box.init();
		}
	}
	
	/// <summary>
	/// Example: posY 20 stores 5 and moves broken meshes to y 55.
	/// </summary>
	public void setDeactivationBodyPos( float posY )
	{
		m_deactivationBodyPosY = posY - 15.0f;
		repositonBrokenMeshes();
	}
	
	public float getDeactivationBodyPos()
	{ return m_deactivationBodyPosY; }
	
	/// <summary>
	/// Returns false at the first moving body. Inactive or kinematic blocks are ignored, and an
	/// empty list yields true.
	/// </summary>
	public bool isSleepBlocks()
	{
		foreach( Block block in m_blocks )
		{
			// check only active
			if( block.gameObject.active && !block.rigidbody.isKinematic )
			{
				Vector3 vel = block.rigidbody.velocity;
				Vector3 AVel = block.rigidbody.angularVelocity;
				if( vel.magnitude > m_sleepVelocity || AVel.magnitude > m_sleepAVelocity )
					return false;			
			}
		}		
		return true;
	}
	
	public bool isSleepBonus()
	{
		foreach( BonusBox bonus in m_bonusBoxes )
		{
			// check only active
			if( bonus.gameObject.active && !bonus.rigidbody.isKinematic )
			{
				Vector3 vel = bonus.rigidbody.velocity;
				Vector3 AVel = bonus.rigidbody.angularVelocity;
				if( vel.magnitude > m_sleepVelocity || AVel.magnitude > m_sleepAVelocity )
					return false;			
			}
		}		
		return true;
	}
	
	/// <summary>
	/// Only direct children of active broken meshes are checked.
	/// </summary>
	public bool isSleepFragments()
	{
		foreach( GameObject fragments in m_brokenBlocks )
		{
			// check only active
			if( fragments.active )
			{			
				int count = fragments.transform.childCount;
				for( int i = 0; i < count; ++i )
				{
					GameObject piece = fragments.transform.GetChild( i ).gameObject;
					if( piece.active && !piece.rigidbody.isKinematic )
					{
						Vector3 vel = piece.rigidbody.velocity;
						Vector3 AVel = piece.rigidbody.angularVelocity;
						if( vel.magnitude > m_sleepVelocity || AVel.magnitude > m_sleepAVelocity )
							return false;			
					}	
				}
			}
		}		
		return true;
	}
	
	public void removeBlock( Block block )
	{
		m_blocks.Remove( block );
	}
	
	/// <summary>
	/// True while any bonus box is animating toward the button.
	/// </summary>
	public bool isFlyingBonus()
	{
		foreach( BonusBox bonus in m_bonusBoxes )
		{
			if( bonus.getStateAnim() == BonusBox.StateAnim.MOVE_TO_BUTTON )
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Only y changes; x and z keep their values.
	/// </summary>
	public void repositonBrokenMeshes()
	{
		foreach( GameObject broken in m_brokenBlocks )
		{
			Vector3 pos = broken.transform.position;
			pos.y = m_deactivationBodyPosY + 50.0f;
			broken.transform.position = pos;
		}
	}
	
	/// <summary>
	/// A position counts as inside when x lies strictly between min+0.5 and max-0.5 and y is above
	/// min+0.5. There is no upper y limit.
	/// </summary>
	public bool isObjectsInGameArea()
	{
		float offset = 0.5f;
		Vector3 minBorder = CameraController.getInstance().getMinConstraint();
		Vector3 maxBorder = CameraController.getInstance().getMaxConstraint();
		
		foreach( Block block in m_blocks )
		{
			// Fully destroyed blocks are ignored.
			if( !block.m_isFullDestruction )
			{
				Vector3 pos = block.transform.position;
				if( (pos.x > minBorder.x + offset && pos.y > minBorder.y + offset) && (pos.x < maxBorder.x - offset) )
					return true;
			}
		}
		
		foreach( GameObject broken in m_brokenBlocks )
		{		
			int count = broken.transform.childCount;
			for( int i = 0; i < count; ++i )
			{
				GameObject piece = broken.transform.GetChild( i ).gameObject;
				// Only pieces with a rigidbody that uses gravity are tested.
				if( piece.rigidbody && piece.rigidbody.useGravity )
				{
					Vector3 pos = piece.transform.position;
					if( (pos.x > minBorder.x + offset && pos.y > minBorder.y + offset) && (pos.x < maxBorder.x - offset) )
						return true;					
				}
			}
		}
		
		// Bonus boxes are tested whether active or not.
		foreach( BonusBox bonus in m_bonusBoxes )
		{
			Vector3 pos = bonus.transform.position;
			if( (pos.x > minBorder.x + offset && pos.y > minBorder.y + offset) && (pos.x < maxBorder.x - offset) )
				return true;				
		}
						
		return false;
	}
}
