/*
 * Singleton on an orthographic camera whose parent pivot does the moving while the camera itself
 * only zooms. init frames the level: it finds the extreme bounds of all Block-tagged objects,
 * centres the pivot, zooms out until the margins fit and stores the result in SaveSystem, or
 * restores it after a restart. It also places the background and fixes the rectangle the view may
 * pan within. size applies clamped zoom steps and passes each one to GuiManager and
 * BackgroundLayerManager. smoothSize and smoothMove ease raw input into size and move calls and
 * push the view back when it leaves the rectangle. Because init sets the layer manager and the
 * constraints, it must run before any zoom or pan.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
	/// <summary>
	/// Added directly to the world-space screen corners in init, so these act as world units.
	/// </summary>
	public float m_marignMoveX = 5;															//pixels
	public float m_marignMoveY = 5;															//pixels

	/// <summary>
	/// Clamp applied to the requested rate in smoothSize before easing.
	/// </summary>
	public float m_cameraSizeMaxSpeed = .6f;
	public float m_cameraSizeSmoothedSpeed = .15f;

	public float m_marginLeft = 100;	//pixels
	public float m_marginBottom = 60;	//pixels

	private BackgroundLayerManager m_backgroundLayerManger;

	/// <summary>
	/// Static zoom limits; Awake sets 10 and 50, and init lowers the maximum to the framed size
	/// plus 4.
	/// </summary>
	public static float m_minSize;
	public static float m_maxSize;

	private int m_minFps = 60;
	private int m_fps;

	private GameObject m_cameraPivot;
	private GameObject m_background;

	[HideInInspector]
	public Vector3[] m_borderBlocks = new Vector3[4];

	[HideInInspector]
	public float m_srcCameraDeltaSpeed;
	[HideInInspector]
	public float m_cameraDeltaSpeed;
	[HideInInspector]
	public float m_cameraDeltaSpeedStop;
	[HideInInspector]
	public float m_cameraMoveSpeedBack;
	[HideInInspector]
	public float m_smoothCameraMoveDelta;
	[HideInInspector]
	public float m_upperLimitDefference = 2;				//defference (meters) when a map reached upper limit screen and the map is max size 
	[HideInInspector]
	public float m_lowerLimitDefference = 1.5f;
	/// <summary>
	/// World-space rectangle the view may occupy, fixed in init from the framed view widened by the
	/// move margins.
	/// </summary>
	private Vector3 m_maxConstraint;
	private Vector3 m_minConstraint;

	public AnimationClip m_lowShake;
	public AnimationClip m_middleShake;

	//smooth
	private float m_smoothCameraRelSize;
	/// <summary>
	/// Eased pan vector carried between smoothMove calls.
	/// </summary>
	private Vector3 m_smoothCameraMove;

	/// <summary>
	/// Per-edge latch: while set, smoothMove drives the view back inside that edge until the edge
	/// is no longer exceeded.
	/// </summary>
	private bool m_moveBackLeft = false;
	private bool m_moveBackRight = false;
	private bool m_moveBackBottom = false;
	private bool m_moveBackTop  = false;

	//singleton
	private static CameraController m_Instance;

	public static CameraController getInstance()
	{
		return m_Instance;
	}

	void initSingleton()
	{
		if(m_Instance == null)
		{
			m_Instance = this;
		} else {
			Debug.Log("Error! Create duplicate the Singleton");
		}
	}

	void Awake()
	{
		initSingleton();

		// The camera must have a parent, since that pivot receives every move.
		m_cameraPivot = transform.parent.gameObject;
		m_background = GameObject.FindGameObjectWithTag("BackgroundMain");
	
		camera.orthographicSize = 15;
		m_minSize = 10;
		m_maxSize = 50;
	}

	void Update()
	{
		m_fps = (int)(1f/Time.deltaTime );
		// Ignores the first second, so startup frames do not set the lowest frame rate seen.
		if(Time.time > 1f && m_minFps > m_fps)
		{
			m_minFps = m_fps;
		}
	}

	public void init()
	{
		m_backgroundLayerManger = BackgroundLayerManager.getInstance();

		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		float backgroundPositionY = 0f;
		bool isPositionBack = false;
		// With no Block-tagged objects, framing, background placement and constraints are all
		// skipped.
		if(blocks.Length > 0)
		{
			float[] borders = new float[4];
			Bounds checkBlockSize = blocks[0].renderer.bounds;
			Vector3 centerBlocks = Vector3.zero;

			SaveSystem saveSystem = SaveSystem.getInstance();
			// The first load measures the level and saves the result; a restart restores it, so
			// the framing is the same on each attempt.
			if(!saveSystem.m_levelRestarted)
			{
				m_borderBlocks[0] = checkBlockSize.min;
				borders[0] = checkBlockSize.min.y;
				m_borderBlocks[1] = checkBlockSize.max;
				borders[1] = checkBlockSize.max.y;
				m_borderBlocks[2] = checkBlockSize.min;
				borders[2] = checkBlockSize.min.x;
				m_borderBlocks[3] = checkBlockSize.max;		
				borders[3] = checkBlockSize.min.x;

				for(int i=0; i < blocks.Length; i++)
				{
					checkBlockSize = blocks[i].renderer.bounds;

					//check border
					if(checkBlockSize.min.y < borders[0])
					{
						borders[0] = checkBlockSize.min.y;
						m_borderBlocks[0] = checkBlockSize.min;
					}

					if(checkBlockSize.max.y > borders[1])
					{
						borders[1] = checkBlockSize.max.y;
						m_borderBlocks[1] = checkBlockSize.max;
					}

					if(checkBlockSize.min.x < borders[2])
					{
						borders[2] = checkBlockSize.min.x;
						m_borderBlocks[2] = checkBlockSize.min;
					}

					if(checkBlockSize.max.x > borders[3])
					{
						borders[3] = checkBlockSize.max.x;
						m_borderBlocks[3] = checkBlockSize.max;
					}

					//check back
					Block tempBlock = blocks[i].GetComponent<Block>();
					if(tempBlock != null)
					{
						if(tempBlock.m_isPositionBack)
						{
							// A block flagged m_isPositionBack pins the background 30 units above
							// it; if several are flagged, the last one found wins.
							backgroundPositionY = tempBlock.transform.position.y + 30;
							isPositionBack = true;
						}
					}

				}

				m_borderBlocks[0].z = -20;
				m_borderBlocks[1].z = -20;
				m_borderBlocks[2].z = -20;
				m_borderBlocks[3].z = -20;

				//center of blocks
				centerBlocks = new Vector3((m_borderBlocks[2].x+m_borderBlocks[3].x)/2 , (m_borderBlocks[0].y+m_borderBlocks[1].y)/2 , 0);
				centerBlocks.z = m_cameraPivot.transform.position.z;
				m_cameraPivot.transform.position = centerBlocks;

				Vector3 convertPosition = camera.WorldToScreenPoint(m_borderBlocks[0]);
				float x = 0;
				float y = m_marginBottom;
				// Downward pivot offset applied after zooming; levels taller than 26 units add .14
				// per extra unit, so a height of 36 gives 2.5 + 1.4 = 3.9.
				float z = 2.5f;

				float problemHeight = borders[1] - borders[0];
				if(problemHeight > 26)
				{
					float addHeight = (problemHeight - 26)*.14f;
					z += addHeight;
				}
			
				Vector3 screenPos = camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
				// Gap between the lowest block and the screen bottom, scaled by 8 to compare with
				// m_marginBottom. With margin 60 and a gap of 5 the shift is 40, so the step is
				// (60 - 40) * -.0996 = -1.992, and that negative step zooms out by about 2.
				float shift = (m_borderBlocks[0].y - screenPos.y)*8f;
				//y border
				if(shift < y)
				{
					x = (y - shift) * -.0996f;
					size(x, false, false);
				}

				// The corners are read again because the zoom above has changed the view.
				screenPos = camera.ScreenToWorldPoint(new Vector3(camera.GetScreenWidth(), camera.GetScreenHeight(), 0));
				shift = (screenPos.y - m_borderBlocks[1].y)*8f;

				if(shift < y)
				{
					x = (y - shift) * -.0996f;
					size(x, false, false);
				}
		
				//x border
				screenPos = camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
				shift = (m_borderBlocks[2].x - screenPos.x)*8f;
				if(shift < m_marginLeft)
				{
					x = (m_marginLeft - shift) * -.0996f;
					size(x, false, false);
				}

				//after transform camera from x,y axis; so you set again camera`s position
				Vector3 newCameraPosition = m_cameraPivot.transform.position;
				newCameraPosition.y-=z;
		
				m_cameraPivot.transform.position = newCameraPosition;

				saveSystem.m_cameraPosition = m_cameraPivot.transform.position;
				saveSystem.m_cameraSize = camera.orthographicSize;
				saveSystem.m_borderBlocks[0] = m_borderBlocks[0];
				saveSystem.m_borderBlocks[1] = m_borderBlocks[1];
				saveSystem.m_borderBlocks[2] = m_borderBlocks[2];
				saveSystem.m_borderBlocks[3] = m_borderBlocks[3];
				saveSystem.m_centerBlocks = centerBlocks;
				saveSystem.m_backgroundPositionY = backgroundPositionY;
				saveSystem.m_isPositionBack = isPositionBack;
			}
			else
			{
				m_borderBlocks[0] = saveSystem.m_borderBlocks[0];
				borders[0] = m_borderBlocks[0].y;

				m_borderBlocks[1] = saveSystem.m_borderBlocks[1];
				borders[1] = m_borderBlocks[1].y;

				m_borderBlocks[2] = saveSystem.m_borderBlocks[2];
				borders[2] = m_borderBlocks[2].x;

				m_borderBlocks[3] = saveSystem.m_borderBlocks[3];
				borders[3] = m_borderBlocks[3].x;

				m_cameraPivot.transform.position = saveSystem.m_cameraPosition;
				// Replays the saved zoom as one step from the size set in Awake: current 15 and
				// saved 19 give -4, which zooms out to 19 unless m_maxSize trims it.
				float diff = camera.orthographicSize - saveSystem.m_cameraSize;
				size(diff, false, false);

				centerBlocks = saveSystem.m_centerBlocks;
				backgroundPositionY = saveSystem.m_backgroundPositionY;
				isPositionBack = saveSystem.m_isPositionBack;
			}

			// The framed size plus 4 becomes the zoom-out limit during play.
			m_maxSize = camera.orthographicSize + 4;

			if(!isPositionBack)
			{
				// Without a flagged block, the background sits 30 units above the lowest block
				// edge.
				backgroundPositionY = borders[0] + 30f;
			}

			Vector3 positionBackground = m_background.transform.position;
			positionBackground.x = centerBlocks.x;
			positionBackground.y = backgroundPositionY;
			positionBackground.z = m_background.transform.position.z;
			m_background.transform.position = positionBackground;


			// The constraints are taken from the view after framing, so panning can reach only the
			// move margins beyond the framed screen edges.
			Vector3 cornerAll = Vector3.zero;
			Vector3 cornerMin = camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
			Vector3 cornerMax = camera.ScreenToWorldPoint(new Vector3(camera.GetScreenWidth(), camera.GetScreenHeight(), 0));
	
			cornerAll.y = cornerMin.y - m_marignMoveY;
			cornerAll.x = cornerMin.x - m_marignMoveX;
			m_minConstraint = cornerAll;

			cornerAll.y = cornerMax.y + m_marignMoveY;
			cornerAll.x = cornerMax.x + m_marignMoveX;
			m_maxConstraint = cornerAll;
		}
	}

	/// <summary>
	/// A positive relSize zooms in by shrinking orthographicSize, and a negative one zooms out. The
	/// step is trimmed so the size stays between m_minSize and m_maxSize: at size 12 with minimum
	/// 10, a step of 5 gives 7, so it is cut to 2. GuiManager and the background layers get the
	/// same trimmed step.
	/// </summary>
	public void size(float relSize, bool checkOppositeLimit = true, bool checkMoveConstraint = true, float delta = 0)	//shifted 
	{
		bool isSize = false;
	
		//max Orthographic size
		if(camera.orthographicSize > m_minSize && relSize > 0)
		{
			float shift = (camera.orthographicSize - relSize);
			if(shift < m_minSize)
			{
				float tempShift = m_minSize - shift;
				relSize -= tempShift;
			}

			isSize = true;
		}
		else if(camera.orthographicSize < m_maxSize && relSize < 0)
		{
			float shift = (camera.orthographicSize - relSize);
			if(shift > m_maxSize)
			{
				float tempShift = shift - m_maxSize;
				relSize += tempShift;
			}

			isSize = true;
		}
	
		//-X, +X, -Y, +Y;
		Vector3 minScreen = camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 maxScreen = camera.ScreenToWorldPoint(new Vector3(camera.GetScreenWidth(), camera.GetScreenHeight(), 0));
		
		bool restoreRelativeSize = false;
		//corners of screen
		if(checkOppositeLimit)
		{						
			// When the view already overflows both limits on one axis, a step that would zoom out
			// is reversed instead of applied; a step in is applied.
			if(minScreen.x < m_minConstraint.x && maxScreen.x > m_maxConstraint.x)
			{
				restoreRelativeSize = true;
			}
			else if(minScreen.y < m_minConstraint.y && maxScreen.y > m_maxConstraint.y)
			{
				restoreRelativeSize = true;
			}
		}

		if(restoreRelativeSize)
		{
			if(isSize && relSize < 0)
			{
				relSize *= -1;
				camera.orthographicSize -= relSize;
				GuiManager.getInstance().cameraResizedOrRemoved(relSize);
				m_backgroundLayerManger.scale(relSize);
				// Cleared so the normal apply below does not resize a second time.
				isSize = false;
			}
		}
		else if(checkMoveConstraint && isSize)
		{
			Vector3 move = Vector3.zero;
			bool limitLeft, limitRight, limitBottom, limitTop;
			checkLimitBorderScreen(out limitLeft, out limitRight, out limitBottom, out limitTop);

			move = Vector3.zero;
			if(limitLeft)
			{
				move.x = m_minConstraint.x - minScreen.x;
			}
			else if(limitRight)
			{
				move.x -= maxScreen.x - m_maxConstraint.x;
			}

			if(limitBottom)
			{
				move.y = m_minConstraint.y - minScreen.y;
			}
			else if(limitTop)
			{
				move.y -= maxScreen.y - m_maxConstraint.y;
			}
		}

		//size now and background
		if(isSize)
		{
			camera.orthographicSize -= relSize;	//set camera size
			GuiManager.getInstance().cameraResizedOrRemoved(relSize);
		}

		if(isSize)
		{
			m_backgroundLayerManger.scale(relSize);
		}
	}

	//delta expect fps
	public void smoothSize(ref float relativeSize, float delta)
	{
		float deltaLerp = m_cameraSizeSmoothedSpeed * delta;

		if(relativeSize >= m_cameraSizeMaxSpeed)
		{
			relativeSize = m_cameraSizeMaxSpeed;
		}
		else if(relativeSize <= -m_cameraSizeMaxSpeed)
		{
			relativeSize = -m_cameraSizeMaxSpeed;
		}

		m_smoothCameraRelSize = Mathf.Lerp(m_smoothCameraRelSize, relativeSize, deltaLerp);
			
		if(m_smoothCameraRelSize > .01f || m_smoothCameraRelSize < -.01f)
		{
			// Once the eased rate comes within .05 of the request, the caller's value is zeroed
			// through ref.
			if(relativeSize > 0)
			{
				if(m_smoothCameraRelSize >= relativeSize-.05f)
					relativeSize = 0;
			}
			else if(relativeSize < 0)
			{
				if(m_smoothCameraRelSize <= relativeSize+.05f)
					relativeSize = 0;
			}
									
			size(m_smoothCameraRelSize*100*delta, true, true, delta);
		}
	}

	/// <summary>
	/// A shake already playing is not interrupted; fewer than 4 bombs play the low shake, 4 or more
	/// the middle one.
	/// </summary>
	public void animExplosion(int bombCount)
	{
		if(! camera.animation.isPlaying)
		{
			if(bombCount < 4)
			{
				camera.animation.Play(m_lowShake.name);
			}
			else if(bombCount >= 4)
			{
				camera.animation.Play(m_middleShake.name);
			}	
		}
	}

	//shifted move
	public void move(Vector3 move)
	{
		if(move != Vector3.zero)
		{
			m_backgroundLayerManger.move(move);
			m_cameraPivot.transform.position += move;
		}
	}

	/// <summary>
	/// Eases m_smoothCameraMove toward cameraMove and moves the pivot by it times
	/// m_smoothCameraMoveDelta. For each edge the view has crossed, a small overshoot is allowed.
	/// Past m_lowerLimitDefference, input toward that edge is cancelled and braking grows with the
	/// overshoot. Once the eased motion has almost stopped, the edge latches into push-back, which
	/// moves the view back at shift * m_cameraMoveSpeedBack plus .02.
	/// </summary>
	public void smoothMove(Vector3 cameraMove, float delta)
	{
		float deltaLerp = m_cameraDeltaSpeed;
		//left to right, right to left, bottom to top, top to bottom
		float boostSpeed = 1;


		Vector3 minScreen = new Vector3();
		Vector3 maxScreen = new Vector3();
		bool limitLeft, limitRight, limitBottom, limitTop;
		// Uses the overload that also hands back the world-space corners, which the overshoot
		// amounts need.
		checkLimitBorderScreen(out limitLeft, out limitRight, out limitBottom, out limitTop, ref minScreen, ref maxScreen);

		//logic x,y
		if(limitLeft)
		{
			float shiftLeft = m_minConstraint.x - minScreen.x;

			if(m_moveBackLeft)
			{
				deltaLerp = m_srcCameraDeltaSpeed * 1.5f;
				// The extra .02 keeps pushing when the overshoot is tiny, so the view does cross
				// back inside and the latch clears.
				cameraMove.x = shiftLeft*m_cameraMoveSpeedBack + .02f;
			}
			else if(shiftLeft > m_lowerLimitDefference)
			{
				if(cameraMove.x < 0) cameraMove.x = 0;
			
				// A larger overshoot gives a larger lerp factor, so outward motion is braked
				// harder: base .1, shift 2 and stop factor .5 give .1.
				deltaLerp = m_srcCameraDeltaSpeed * shiftLeft * m_cameraDeltaSpeedStop;
			
				// Latches only once the eased x motion is no longer heading left faster than .1,
				// so the push-back does not fight momentum.
				if(m_smoothCameraMove.x >= -.1f)
				{
					m_moveBackLeft = true;
				}
			}
		}
		else if(m_moveBackLeft)
		{
			deltaLerp *= boostSpeed;
			m_moveBackLeft = false;
		}

		// Mirrors the left case with the signs flipped, and bottom and top repeat the pattern on
		// y; because it runs after the left case, the right values win when both edges are
		// exceeded.
		if(limitRight)
		{
			float shiftRight = maxScreen.x - m_maxConstraint.x;

			if(m_moveBackRight)
			{
				deltaLerp = m_srcCameraDeltaSpeed*1.5f;
				cameraMove.x = -shiftRight*m_cameraMoveSpeedBack - .02f;
			}
			else if(shiftRight > m_lowerLimitDefference)
			{
				if(cameraMove.x > 0) cameraMove.x = 0;
			
				deltaLerp = m_srcCameraDeltaSpeed * shiftRight * m_cameraDeltaSpeedStop;
			
				if(m_smoothCameraMove.x <= .1f)
				{
					m_moveBackRight = true;
				}
			}
		}
		else if(m_moveBackRight)
		{
			deltaLerp *= boostSpeed;
			m_moveBackRight = false;
		}

		if(limitBottom)
		{
			float shiftBottom = m_minConstraint.y - minScreen.y;
		
			if(m_moveBackBottom)
			{
				deltaLerp = m_srcCameraDeltaSpeed*1.5f;
				cameraMove.y = shiftBottom*m_cameraMoveSpeedBack + .02f;
			}
			else if(shiftBottom > m_lowerLimitDefference)
			{
				if(cameraMove.y < 0) cameraMove.y = 0;
	
				deltaLerp = m_srcCameraDeltaSpeed * shiftBottom * m_cameraDeltaSpeedStop;
			
				if(m_smoothCameraMove.y >= -.1f)
				{
					m_moveBackBottom = true;
				}
			}
		}
		else if(m_moveBackBottom)
		{
			deltaLerp *= boostSpeed;
			m_moveBackBottom = false;
		}

		if(limitTop)
		{
			float shiftTop = maxScreen.y - m_maxConstraint.y;
		
			if(m_moveBackTop)
			{
				deltaLerp = m_srcCameraDeltaSpeed*1.5f;
				cameraMove.y = -shiftTop*m_cameraMoveSpeedBack - .02f;
			}
			else if(shiftTop > m_lowerLimitDefference)
			{
				if(cameraMove.y > 0) cameraMove.y = 0;
			
				deltaLerp = m_srcCameraDeltaSpeed * shiftTop * m_cameraDeltaSpeedStop;
			
				if(m_smoothCameraMove.y <= .1f)
				{
					m_moveBackTop = true;
				}
			}
		}
		else if(m_moveBackTop)
		{
			deltaLerp *= boostSpeed;
			m_moveBackTop = false;
		}
	
		m_smoothCameraMove = Vector3.Lerp(m_smoothCameraMove, cameraMove, deltaLerp);
	
		// z is zeroed so the pivot never moves in depth.
		m_smoothCameraMove.z = 0;
	
		// Tiny leftover motion is snapped to zero only when input has stopped, so the camera comes
		// to rest instead of creeping.
		if(cameraMove == Vector3.zero)
		{
			if(m_smoothCameraMove.x < .005f && m_smoothCameraMove.x > -.005f)
			{
				m_smoothCameraMove.x = 0;
			}
		
			if(m_smoothCameraMove.y < .005f && m_smoothCameraMove.y > -.005f)
			{
				m_smoothCameraMove.y = 0;
			}
		}

		if(m_smoothCameraMove != Vector3.zero) 
		{
			move(m_smoothCameraMove*m_smoothCameraMoveDelta);
		}
	}

	/// <summary>
	/// Reports which view edges lie outside the move constraints; more than one flag can be true,
	/// and the result is true if any is.
	/// </summary>
	private bool checkLimitBorderScreen(out bool limitLeft, out bool limitRight, out bool limitBottom, out bool limitTop)
	{
		limitLeft = false;
		limitRight = false;
		limitBottom = false;
		limitTop = false;
		bool isLimit = false;

		Vector3 minScreen = camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 maxScreen = camera.ScreenToWorldPoint(new Vector3(camera.GetScreenWidth(), camera.GetScreenHeight(), 0));

		if(minScreen.x < m_minConstraint.x)
		{
			limitLeft = true;
			isLimit = true;
		}
		if(maxScreen.x > m_maxConstraint.x)
		{
			limitRight = true;
			isLimit = true;
		}
		if(minScreen.y < m_minConstraint.y)
		{
			limitBottom = true;
			isLimit = true;
		}
		if(maxScreen.y > m_maxConstraint.y)
		{
			limitTop = true;
			isLimit = true;
		}

		return isLimit;
	}

	/// <summary>
	/// Same test, which also hands back the world-space corners it computed.
	/// </summary>
	private bool checkLimitBorderScreen(out bool limitLeft, out bool limitRight, out bool limitBottom, out bool limitTop, ref Vector3 minScreen, ref Vector3 maxScreen)
	{
		limitLeft = false;
		limitRight = false;
		limitBottom = false;
		limitTop = false;
		bool isLimit = false;

		minScreen = camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		maxScreen = camera.ScreenToWorldPoint(new Vector3(camera.GetScreenWidth(), camera.GetScreenHeight(), 0));

		if(minScreen.x < m_minConstraint.x)
		{
			limitLeft = true;
			isLimit = true;
		}
		if(maxScreen.x > m_maxConstraint.x)
		{
			limitRight = true;
			isLimit = true;
		}
		if(minScreen.y < m_minConstraint.y)
		{
			limitBottom = true;
			isLimit = true;
		}
		if(maxScreen.y > m_maxConstraint.y)
		{
			limitTop = true;
			isLimit = true;
		}
		
		return isLimit;
	}

	public Vector3 getMinConstraint()
	{
		return m_minConstraint;
	}

	public Vector3 getMaxConstraint()
	{
		return m_maxConstraint;
	}
}
