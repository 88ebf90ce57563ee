/*
 * Drives a fill bar by raising two top vertices of this mesh by a percentage of m_fullScale. It
 * registers itself with DestructionSystem in Awake. setPercent sets a target and enables the
 * component, and FixedUpdate eases the vertices toward it, then snaps to the target and disables.
 * At 100 percent or more, it spawns the parent's AddScore popup through AddScoreShow, starts the
 * parent's ScaleController, calls enableGetScore on BombButtonController and plays the reached
 * sound.
 */
using UnityEngine;

public class ScaleFracture : MonoBehaviour 
{
	public int m_leftTopVertex;
	public int m_rightTopVertex;
	
	public float m_fullScale;

	private float m_scaleOnePercent;

	private float m_currentPercent;

	private int m_newPercent;

	private Vector3 m_beginPositionLeftTop;
	private Vector3 m_beginPositionRightTop;

	private MeshFilter m_meshFilter;

	private ScaleController m_scaleController;

	private SoundSource m_soundReachedFull;

	void Awake()
	{
		enabled = false;
		// m_fullScale is the height gained at 100 percent, so one percent is a hundredth of it: a
		// full scale of 4 gives .04 per percent.
		m_scaleOnePercent = m_fullScale*.01f;
		m_currentPercent = 0;

		m_meshFilter = GetComponent<MeshFilter>();
		
		// Start heights are read once; each later height is the start plus an offset, so updates
		// do not accumulate.
		Vector3[] vertices = m_meshFilter.mesh.vertices;
		m_beginPositionLeftTop = vertices[m_leftTopVertex];
		m_beginPositionRightTop = vertices[m_rightTopVertex];

		DestructionSystem destructionSystem = DestructionSystem.getInstance();
		destructionSystem.m_scaleFracture = this;

		// A target of 0 sends the first FixedUpdate to the snap branch, which writes the start
		// heights and disables the component again.
		setPercent(0);

		// The parent must carry a ScaleController and an AddScore, both used when the bar reaches
		// 100 percent.
		m_scaleController = transform.parent.gameObject.GetComponent<ScaleController>();
		m_soundReachedFull = GetComponent<SoundSource>();
	}

	void Start () 
	{

	}
	
	void FixedUpdate () 
	{
		if(m_currentPercent < m_newPercent)
		{
			Vector3[] vertices = m_meshFilter.mesh.vertices;
			vertices[m_leftTopVertex].y = m_beginPositionLeftTop.y + (m_scaleOnePercent*m_currentPercent);
			vertices[m_rightTopVertex].y = m_beginPositionRightTop.y + (m_scaleOnePercent*m_currentPercent);
			m_meshFilter.mesh.vertices = vertices;
			m_meshFilter.mesh.RecalculateBounds();
			
			// Easing toward the target plus .5 lets the value pass the integer target after a
			// finite number of steps; it moves 5% of the gap each physics step.
			m_currentPercent = Mathf.Lerp(m_currentPercent, m_newPercent+.5f, .05f);
		}
		else
		{
			m_currentPercent = m_newPercent;

			Vector3[] vertices = m_meshFilter.mesh.vertices;
			vertices[m_leftTopVertex].y = m_beginPositionLeftTop.y + (m_scaleOnePercent*m_currentPercent);
			vertices[m_rightTopVertex].y = m_beginPositionRightTop.y + (m_scaleOnePercent*m_currentPercent);
			m_meshFilter.mesh.vertices = vertices;
			m_meshFilter.mesh.RecalculateBounds();

			enabled = false;

			// Reached only after snapping to the target, so any target of 100 or more fires the
			// reward when the bar settles.
			if(m_currentPercent >= 100)
			{
				onReached100Percent();
				BombButtonController.getInstance().enableGetScore();

				m_soundReachedFull.play();
			}
		}
	}

	public void setPercent(int percent)
	{
		m_newPercent = percent;
		enabled = true;
	}

	public void onReached100Percent()
	{
		AddScore addScore = transform.parent.gameObject.GetComponent<AddScore>();
		// Passing true makes the popup rise through localPosition.
		AddScoreShow.getInstance().create(addScore, Vector3.zero, true);

		m_scaleController.enableScale();
	}
}
