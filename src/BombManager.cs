/*
 * Keeps the scene's stock of bombs: every registered Bomb sits in one list, and a second list of
 * per-type counters tracks how many of each type are still available to place. init gathers the
 * bombs already in the scene and picks the starting type. addBomb registers more bombs and raises
 * their counters. createBomb takes the first DEACTIVATED bomb of the current type, moves it to a
 * touched screen point, nudges it clear of colliders with raycasts through changePosition,
 * checkPosition and checkSegment, and spends one counter. Counter changes and placement attempts
 * are reported to the BombListener fetched in init, so init must run before any bomb is added.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombManager : MonoBehaviour {
	/// <summary>
	/// Per-type counter. It is a struct, so the list indexer hands out a copy, and every change
	/// must be written back to the list.
	/// </summary>
	public struct BombCount{
		public BombType m_bombType;
		public int count;
		
		/// <summary>
		/// A new counter starts at zero; addBomb raises it right after creating it.
		/// </summary>
		public BombCount(BombType type){
			this.m_bombType = type;
			this.count = 0;
		}
	}
	
	/// <summary>
	/// Pairs a registered bomb with the type recorded when it was added.
	/// </summary>
	public struct BombInfo{
		public BombType m_bombType;
		public Bomb m_bomb;
	}
	
	/// <summary>
	/// Templates searched by addBomb(BombType); each one whose Bomb component has the requested
	/// type is instantiated.
	/// </summary>
	public List<GameObject> m_bombPrefabs = new List<GameObject>();
	/// <summary>
	/// Starting type chosen by init; NULL means the first registered type is used instead.
	/// </summary>
	public BombType m_initialBombType;
	public float m_sleepVelocity = 1.0f;
	public float m_sleepAVelocity = 0.4f;
	/// <summary>
	/// Layers that every placement raycast tests against.
	/// </summary>
	public LayerMask m_layerMask;
	/// <summary>
	/// Gate read by createBomb: when false, each placement attempt fails after the listener's
	/// onCreateBomb call. Awake sets it to true.
	/// </summary>
	[HideInInspector]
	public bool m_isCreateBomb;
	
	/// <summary>
	/// Type that createBomb places; init sets it only when at least one bomb has been registered.
	/// </summary>
	[HideInInspector]
	public BombType m_currentBombType;
	private int m_bombCount;
	private List<BombInfo> m_bombList = new List<BombInfo>();
	private List<BombCount> m_bombCountList = new List<BombCount>();
	
	private Vector2 m_touchBeginPos;
	
	private BombListener m_bombListener;
	
	
	private static BombManager m_Instance;
	public static BombManager getInstance()
	{
		return BombManager.m_Instance;
	}
	
	/// <summary>
	/// The first instance becomes the shared one; later instances only log and keep running without
	/// replacing it.
	/// </summary>
	private void initSingleton()
	{
		if (!BombManager.m_Instance)
		{
			BombManager.m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	
	// Use this for initialization
	void Awake () {
		initSingleton();
		m_isCreateBomb = true;
	}

	// Use this for initialization
	void Start () {
	
	}

	void FixedUpdate () {
		// Iterates a snapshot, so bombs added to or removed from the list while updatePreExplode
		// runs do not disturb the loop.
		BombInfo[] bombArray = m_bombList.ToArray();
		foreach(BombInfo bomb in bombArray)
		{
			bomb.m_bomb.updatePreExplode();
		}
	}
	
	/// <summary>
	/// Registers every Bomb component found in the scene, counting each type, then chooses the
	/// current type. With no bombs, m_currentBombType keeps its previous value.
	/// </summary>
	public void init(){
		m_bombListener = BombListener.getInstance();
		
		Bomb[] bombs = (Bomb[])FindObjectsOfType(typeof(Bomb));
		foreach(Bomb bomb in bombs){
			addBomb(bomb);
		}
		
		if(m_bombCountList.Count > 0){
			if(m_initialBombType != BombType.NULL){
				m_currentBombType = m_initialBombType;
			}
			else{
				m_currentBombType = m_bombCountList[0].m_bombType;
			}
		}
	}
	
	/// <summary>
	/// Instantiates one copy of every prefab whose Bomb has the given type, so two matching prefabs
	/// give two bombs and no match adds nothing.
	/// </summary>
	public void addBomb(BombType type){
		foreach(GameObject prefab in m_bombPrefabs){
			Bomb bomb = prefab.GetComponent<Bomb>();
			if(bomb && bomb.m_type == type){
				GameObject go = (GameObject)Instantiate(prefab);
				bomb = go.GetComponent<Bomb>();
				if(bomb){
					addBomb(bomb);
				}
			}
		}
	}
	
	/// <summary>
	/// Adds the bomb to the list and raises its type's counter, creating the counter first if the
	/// type is new.
	/// </summary>
	public void addBomb(Bomb bomb){
		BombInfo info = new BombInfo();
		info.m_bombType = bomb.m_type;
		info.m_bomb = bomb;
		
		m_bombList.Add(info);
		
		createBombCount(info.m_bombType);
		incrementBombCount(info.m_bombType);
	}
	
	/// <summary>
	/// Removes the first entry holding this bomb from the list; the type's counter is left as it
	/// is.
	/// </summary>
	public void removeBomb(Bomb bomb){
		int i = 0, j = m_bombList.Count;
		for(; i < j; i++){
			BombInfo info = m_bombList[i];
			if(info.m_bomb == bomb){
				m_bombList.Remove(info);
				return;
			}
		}
	}
	
	/// <summary>
	/// Linear search; a type with no counter reads as 0.
	/// </summary>
	public int getCount(BombType type){
		int i = 0, j = m_bombCountList.Count;
		for(; i < j; i++){
			if(m_bombCountList[i].m_bombType == type){
				return m_bombCountList[i].count;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Counts how many types still have stock, not how many bombs: counters of 2, 0 and 1 give 2.
	/// </summary>
	public int getCountBomb(){
		int countBomb = 0;
		int i = 0, j = m_bombCountList.Count;
		for(; i < j; i++){
			if(m_bombCountList[i].count > 0){
				countBomb++;
			}
		}
		return countBomb;
	}
	
	/// <summary>
	/// Asks each non-POWDER bomb to preExplode, whatever its state, and returns true if at least
	/// one of those calls returned true.
	/// </summary>
	public bool startExplodeBombs(){
		bool isExploded = false;
		BombInfo[] bombArray = m_bombList.ToArray();
		foreach(BombInfo bomb in bombArray)
		{
			if(bomb.m_bombType != BombType.POWDER){
				if(bomb.m_bomb.preExplode()){
					isExploded = true;
				}
			}
		}
		return isExploded;
	}
	
	public Bomb getBomb(int index){
		return m_bombList[index].m_bomb;
	}
	
	public int getBombCount(){
		return m_bombList.Count;
	}
	
	/// <summary>
	/// Only activated bombs are checked, so an empty list, or one with no activated bombs, counts
	/// as asleep.
	/// </summary>
	public bool isSleepBobms()
	{
		int i = 0, j = m_bombList.Count;
		for(; i < j; i++)
		{
			if(m_bombList[i].m_bomb.isActivated())
			{
				if(m_bombList[i].m_bomb.rigidbody.IsSleeping() == false){
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// False while any activated non-POWDER bomb is still in CREATED or PRE_EXPLODE; POWDER bombs
	/// and inactive bombs never hold this back.
	/// </summary>
	public bool isExplodedAllBombs(){
		int i = 0, j = m_bombList.Count;
		for(; i < j; i++){
			if(m_bombList[i].m_bomb.isActivated()){
				if(m_bombList[i].m_bombType != BombType.POWDER){
					Bomb.BombState state = m_bombList[i].m_bomb.getState();
					if(state == Bomb.BombState.PRE_EXPLODE){
						return false;
					}
					else if(state == Bomb.BombState.CREATED){
						return false;
					}
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Sums the counters of all types, giving the number of bombs still available to place.
	/// </summary>
	public int getRealBombCount()
	{
		int count = 0;
		int i = 0, j = m_bombCountList.Count;
		for(; i < j; i++){
			count += m_bombCountList[i].count;
		}
		return count;
	}
	
	/// <summary>
	/// Keeps at most one counter per type by adding one only when no entry matches.
	/// </summary>
	private void createBombCount(BombType type){
		bool find = false;
		int i = 0, j = m_bombCountList.Count;
		for(; i < j; i++){
			if(m_bombCountList[i].m_bombType == type){
				find = true;
				break;
			}
		}
		
		if(find == false){
			BombCount bombCount = new BombCount(type);
			m_bombCountList.Add(bombCount);
		}
	}
	
	public void incrementBombCount(BombType type){
		int i = 0, j = m_bombCountList.Count;
		for(; i < j; i++){
			if(m_bombCountList[i].m_bombType == type){
				// Changing the indexer's copy alone would be lost, so the updated struct is stored
				// back at index i after the listener call.
				BombCount bombCount = m_bombCountList[i];
				bombCount.count++;
				m_bombListener.onIncrementBombCount(type, bombCount.count);
				m_bombCountList[i] = bombCount;
				break;
			}
		}
	}
	
	/// <summary>
	/// Lowers the first counter of this type that is above zero and reports whether it did so. Zero
	/// stock, or no counter for the type, gives false and no listener call.
	/// </summary>
	public bool decrementBombCount(BombType type){
		bool find = false;
		int i = 0, j = m_bombCountList.Count;
		for(; i < j; i++){
			if(m_bombCountList[i].m_bombType == type){
				BombCount bombCount = m_bombCountList[i];
				if(bombCount.count > 0){
					bombCount.count--;
					m_bombListener.onDecrementBombCount(type, bombCount.count);
					m_bombCountList[i] = bombCount;
					find = true;
					break;
				}
			}
		}
		return find;
	}
	
	/// <summary>
	/// Hands out the first unplaced (DEACTIVATED) bomb of the type, or null when every bomb of that type has been
	/// used.
	/// </summary>
	public Bomb getBomb(BombType type){
		Bomb bomb = null;
		int i = 0, j = m_bombList.Count;
		for(; i < j; i++){
			if(m_bombList[i].m_bombType == type){
				if(m_bombList[i].m_bomb.getState() == Bomb.BombState.DEACTIVATED){
					bomb = m_bombList[i].m_bomb;
					break;
				}
			}
		}
		return bomb;
	}
	
	/// <summary>
	/// Tries to place one stock bomb of m_currentBombType at a screen point. It returns true only
	/// when the bomb was placed and its counter spent; with no DEACTIVATED bomb of that type, it
	/// returns false with no listener call.
	/// </summary>
	public bool createBomb(Vector3 screenPoint){
		BombType type = m_currentBombType;
		
		bool failCreate = false;
		
		Vector3 beginPos = Camera.main.ScreenToWorldPoint(screenPoint);
		
		Vector3 realPos = beginPos;
		Vector3 newPos = new Vector3();
		
		Bomb bomb = getBomb(type);
		if(bomb){
			Vector3 lastPos = bomb.transform.position;
			
			beginPos.z = bomb.transform.position.z;
			// The bomb's game object is inactive while the touch ray and the changePosition rays
			// are cast, so its own collider takes no part in them.
			bomb.gameObject.SetActive(false);
			
			
			bool isCreatedBomb = false;
			Ray ray = Camera.main.ScreenPointToRay(screenPoint);
			RaycastHit hit = new RaycastHit();
			// A hit means the touch lands on a masked collider, so the bomb must first be shifted
			// to a border point outside it.
			bool isHit = Physics.Raycast(ray, out hit, 500, m_layerMask);
			
			m_bombListener.onCreateBomb(realPos);
			
			if(m_isCreateBomb){
				bomb.transform.position = beginPos;
			
				if(isHit){
					// When changePosition finds no qualifying border point, isCreatedBomb stays
					// false and placement fails.
					if(changePosition(bomb, beginPos, 0.5f, ref newPos)){
						bomb.transform.position = newPos;
						isCreatedBomb = true;
					}
				}
				else{
					isCreatedBomb = true;
				}
			}
			
			if(isCreatedBomb){
				bomb.gameObject.SetActive(true);
				
				newPos = Vector3.zero;
				bool isIntersect;
				// The first pass, with wider factors, finds a nudged position. The second pass,
				// with slightly smaller factors, checks that the bomb at the nudged spot no longer
				// touches anything.
				if(checkPosition(bomb, 0.52f + bomb.m_availableCreateFactorXY, 0.90f + bomb.m_availableCreateFactorDiagonal, ref newPos, out isIntersect, false)){
					beginPos = newPos;
					bomb.transform.position = beginPos;
					
					checkPosition(bomb, 0.50f + bomb.m_availableCreateFactorXY_2, 0.87f + bomb.m_availableCreateFactorDiagonal_2, ref newPos, out isIntersect, false);
					if(isIntersect == false){
						// Both checks ran at the bomb's own z; the placed bomb is moved to z = 0.
						beginPos.z = 0;
						// If the counter is already zero, control falls through to the restore
						// below.
						if(decrementBombCount(bomb.m_type)){
							bomb.activate(true);
							bomb.transform.position = beginPos;
							bomb.initCreate();
							m_bombListener.onAfterCreateBomb();
							return true;
						}
					}
					else{
						failCreate = true;
					}
				}
				else{
					failCreate = true;
				}
			}
			else{
				failCreate = true;
			}
			
			if(failCreate){
				m_bombListener.onNoCreateBomb(realPos);
			}
			
			// Every failed placement puts the bomb back where it was, and active again, so a bad
			// touch does not move unused stock.
			bomb.transform.position = lastPos;
			bomb.gameObject.SetActive(true);
		}
		return false;
	}
	
	/// <summary>
	/// Handles the bottom, top, left and right border points whose camera ray hits no masked
	/// collider. From each such point it casts toward bombPosition, and among those rays that hit,
	/// the point whose hit is farthest from it becomes position. Hits at 0.2 from the bottom point
	/// and 0.6 from the left point choose left. It returns false, leaving position unchanged, when
	/// no point qualifies.
	/// </summary>
	public bool changePosition(Bomb bomb, Vector3 bombPosition, float sizeFactor, ref Vector3 position){
		Utils.BorderRect border = Utils.getInstance().getBorder(bomb.renderer.bounds, bomb.transform.position, sizeFactor);
		
		Vector3 screenBottom = Camera.main.WorldToScreenPoint(border.m_bottom);
		Vector3 screenTop = Camera.main.WorldToScreenPoint(border.m_top);
		Vector3 screenLeft = Camera.main.WorldToScreenPoint(border.m_left);
		Vector3 screenRight = Camera.main.WorldToScreenPoint(border.m_right);
		
		List<Vector3> planePositions = new List<Vector3>();
		List<float> planeDistances = new List<float>();
		
		RaycastHit hit;
		
		Ray ray = Camera.main.ScreenPointToRay(screenBottom);
		bool isWorldHit = Physics.Raycast(ray, 500, m_layerMask);
		if(isWorldHit == false){
			Vector3 direction = bombPosition - border.m_bottom;
			
			float distance = Vector3.Distance(bombPosition, border.m_bottom);
			
			bool isPlaneHit = Physics.Raycast(border.m_bottom, direction.normalized, out hit, distance, m_layerMask);
			if(isPlaneHit){
				planePositions.Add(border.m_bottom);
				planeDistances.Add(hit.distance);
			}
		}
		
		ray = Camera.main.ScreenPointToRay(screenTop);
		isWorldHit = Physics.Raycast(ray, 500, m_layerMask);
		if(isWorldHit == false){
			Vector3 direction = bombPosition - border.m_top;
			
			float distance = Vector3.Distance(bombPosition, border.m_top);
			
			bool isHit = Physics.Raycast(border.m_top, direction.normalized, out hit, distance, m_layerMask);
			if(isHit){
				planePositions.Add(border.m_top);
				planeDistances.Add(hit.distance);
			}
		}
		
		ray = Camera.main.ScreenPointToRay(screenLeft);
		isWorldHit = Physics.Raycast(ray, 500, m_layerMask);
		if(isWorldHit == false){
			Vector3 direction = bombPosition - border.m_left;
			
			float distance = Vector3.Distance(bombPosition, border.m_left);
			
			bool isHit = Physics.Raycast(border.m_left, direction.normalized, out hit, distance, m_layerMask);
			if(isHit){
				planePositions.Add(border.m_left);
				planeDistances.Add(hit.distance);
			}
		}
		
		ray = Camera.main.ScreenPointToRay(screenRight);
		isWorldHit = Physics.Raycast(ray, 500, m_layerMask);
		if(isWorldHit == false){
			Vector3 direction = bombPosition - border.m_right;
			
			float distance = Vector3.Distance(bombPosition, border.m_right);
			
			bool isHit = Physics.Raycast(border.m_right, direction.normalized, out hit, distance, m_layerMask);
			if(isHit){
				planePositions.Add(border.m_right);
				planeDistances.Add(hit.distance);
			}
		}
		
		// minIndex ends as the index of the largest distance; if every distance is 0 it stays 0
		// and the first candidate is used.
		int minIndex = 0;
		float maxDistance = 0;
		int i = 0, j = planeDistances.Count;
		for(; i < j; i++){
			if(planeDistances[i] > maxDistance){
				maxDistance = planeDistances[i];
				minIndex = i;
			}
		}
		
		if(j > 0){
			position = planePositions[minIndex];
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Casts from center toward down and toward up, each ray only as long as that half. Both hit
	/// gives state 3 and false. Only down hit gives state 1 and a positive move equal to the
	/// overlap: half length 1 with a hit at 0.3 gives 0.7. Only up hit gives state 2 and a negative
	/// move. Neither gives state 0 and move 0.
	/// </summary>
	public bool checkSegment(Vector3 center, Vector3 down, Vector3 up, out float move, out int state){
		state = 0;
		move = 0;
		RaycastHit hit;
		
		Vector3 direction = down - center;
			
		float distance = Vector3.Distance(center, down);
		
		bool isHitPartA = Physics.Raycast(center, direction.normalized, out hit, distance, m_layerMask);
		
		RaycastHit hitB;
		
		direction = up - center;
		
		float distanceB = Vector3.Distance(center, up);
		
		bool isHitPartB = Physics.Raycast(center, direction.normalized, out hitB, distanceB, m_layerMask);
		
		if(isHitPartA && isHitPartB){
			state = 3;
			return false;
		}
		else if(isHitPartA){
			state = 1;
			float value = distance - hit.distance; 
			move += value;
		}
		else if(isHitPartB){
			state = 2;
			float value = distanceB - hitB.distance;
			move -= value;
		}
		
		return true;
	}
	
	/// <summary>
	/// Tests the bomb's current position along four segments through it: vertical, horizontal, and
	/// two diagonals whose ends are the border points inset by width and height times
	/// diagonalResizeFactor. It returns false when the vertical or horizontal segment is hit at
	/// both ends. Otherwise position becomes the current position plus the summed shifts, and
	/// isIntersect is false only when no segment hit anything.
	/// </summary>
	public bool checkPosition(Bomb bomb, float sizeFactor, float diagonalResizeFactor, ref Vector3 position, out bool isIntersect, bool draw){
		position = bomb.transform.position;
		
		Utils.BorderRect border = Utils.getInstance().getBorder(bomb.renderer.bounds, position, sizeFactor);
		
		float width = 0;
		float height = 0;
		
		bomb.getSize(out width, out height);
		
		float deltaWidth = width * diagonalResizeFactor;
		float deltaHeight = height * diagonalResizeFactor;
		
		
		Vector3 leftAngle = border.m_bottom;
		leftAngle.x = border.m_left.x + deltaWidth;
		leftAngle.y += deltaHeight;
		Vector3 rightAngle = border.m_top;
		rightAngle.x = border.m_right.x - deltaWidth;
		rightAngle.y -= deltaHeight;
		
		Vector3 topAngle = border.m_bottom;
		topAngle.x = border.m_right.x - deltaWidth;
		topAngle.y += deltaHeight;
		Vector3 bottomAngle = border.m_top;
		bottomAngle.x = border.m_left.x + deltaWidth;
		bottomAngle.y -= deltaHeight;
		
		// draw only queues debug lines for the four segments; it does not change the result.
		if(draw){
			DebugDrawer.getInstance().addLine(border.m_bottom, border.m_top);
			DebugDrawer.getInstance().addLine(border.m_left, border.m_right);
			
			DebugDrawer.getInstance().addLine(leftAngle, rightAngle);
			DebugDrawer.getInstance().addLine(topAngle, bottomAngle);
		}
		
		float outMove;
		Vector3 vecPosition = new Vector3();
		
		// Stays true on both early false returns.
		isIntersect = true;
		
		int vertHitState;
		
		if(checkSegment(position, border.m_bottom, border.m_top, out outMove, out vertHitState) == false){
			return false;
		}
		
		vecPosition.y += outMove;
		
		int horiHitState;
		
		if(checkSegment(position, border.m_left, border.m_right, out outMove, out horiHitState) == false){
			return false;
		}
		
		vecPosition.x += outMove;
		
		int diagonalStateA;
		if(checkSegment(position, leftAngle, rightAngle, out outMove, out diagonalStateA)){
			// Diagonal shifts apply only when neither axis segment was hit, so they never add to
			// an axis correction.
			if(vertHitState == 0 && horiHitState == 0){
				vecPosition.y -= outMove;
				vecPosition.x -= outMove;
			}
		}
		
		int diagonalStateB;
		if(checkSegment(position, topAngle, bottomAngle, out outMove, out diagonalStateB)){
			if(vertHitState == 0 && horiHitState == 0){
				vecPosition.y -= outMove;
				vecPosition.x += outMove;
			}
		}
		
		if(vertHitState == 0 && horiHitState == 0 && diagonalStateA == 0 && diagonalStateB == 0){
			isIntersect = false;
		}
		
		position = bomb.transform.position + vecPosition;
		
		return true;
	}
}
