/*
 * Routes pointer input to world-space GUI elements and keeps the registry of those elements, menu
 * buttons and text areas. A caller passes the pointer in through injectClick and then calls
 * update, which picks elements by raycast and drives press, drag, slider and release handling,
 * with callbacks to delegates and menu controllers. Setup runs init (build the GUI under a pivot,
 * register every element) and then postInit (collect text areas, finish each element). Lookups
 * walk the lists in order and return the first match.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiManager : MonoBehaviour {

	
	/// <summary>
	/// Subscribers get the element under the pointer when a press starts and when it is released.
	/// </summary>
	public delegate void delegateGuiElementDown( GuiElement element );
	public delegate void delegateGuiElementUp( GuiElement element );
	
	
	public delegateGuiElementDown notifyGuiElementDown;
	public delegateGuiElementUp notifyGuiElementUp;
	
	public GameObject [] m_elementPrefabs;
	/// <summary>
	/// Factor that cameraResizedOrRemoved applies to a relative camera size to get the amount taken
	/// off the pivot's scale.
	/// </summary>
	public float m_deltaLocalScale;
	public LayerMask m_layerMask;
	
	public GameObject [] m_singleLoadElementPrefabs;
	
	public GameObject m_sndButtonPrefab;
	
	[HideInInspector]
	private List<GuiElement> m_elementList = new List<GuiElement>();
	
	[HideInInspector]
	public List<ButtonLMenu> m_buttonLMenuList = new List<ButtonLMenu>();
	
	[HideInInspector]
	public List<TextArea> m_textAreaList = new List<TextArea>();
	
	[HideInInspector]
	public GameObject m_guiCorePivot;
	
	[HideInInspector]
	public float m_screenWidth;
	
	[HideInInspector]
	public float m_screenHeight;
	
	/// <summary>
	/// Pointer state written by injectClick and read by update and updateFocus; RelPos is the last
	/// position minus the new one.
	/// </summary>
	private Vector3 m_injectClikLastPos;
	private Vector3 m_injectClikPos;
	private Vector3 m_injectClikRelPos;
	private bool m_injectClikDown;
	private bool m_injectClikUp;
	private Vector3 m_injectClikDownPos;
	/// <summary>
	/// Only x is used: the offset from the press point to the button, so a dragged slider keeps its
	/// grab point.
	/// </summary>
	private Vector3 m_buttonDownDef;
	
	/// <summary>
	/// The element the current press started on, or null when no press is being tracked.
	/// </summary>
	private GuiElement m_currentElement;
	
	private bool m_isFocusDown;
	private bool m_isFocus;
	
	private GuiListener m_guiListener;
	
	private GameObject m_sndButtonGObject;
	
	private static GuiManager m_Instance = null; 
	
	
	/// <summary>
	/// Null until some GuiManager has run Awake.
	/// </summary>
	public static GuiManager getInstance() {
		return m_Instance;
	}
	
	private void initSingleton() {
		
		// The first instance wins; a duplicate only logs and keeps running without becoming the
		// instance.
		if( ! m_Instance ) {
			m_Instance = this;
		}
		else {
			Debug.Log( "Error! Create duplicate singleton" );
		}
		
	}
	
	void Awake() {
		
		initSingleton();
		
		
		m_currentElement = null;
		
		// A single sound object is shared by every button release.
		m_sndButtonGObject = (GameObject ) Instantiate( m_sndButtonPrefab ) ;
	}
	// Use this for initialization
	void Start () {
		
		
		m_isFocusDown = false;
	}
	
	public void update () {
		
		// A new press is only taken while no element is held; a press during a hold goes to the
		// drag and release branch.
		if( m_injectClikDown && !m_currentElement ) {
			
			GuiElement element;
			
			if( pick( m_injectClikPos, GuiElement.ElementType.NULL, out element ) ) {
				
				m_currentElement = element;
				m_isFocusDown = true;
				// A disabled element still becomes current and sets focus, but gets no
				// notification or feedback.
				if( m_currentElement.m_enabled ) {
					
					if( notifyGuiElementDown != null )	{
						notifyGuiElementDown( m_currentElement );
					}
					
					Button buttonComponent = m_currentElement.m_buttonComponent;
					if( buttonComponent && buttonComponent.m_isEnableFeedback )	{
						buttonComponent.onMouseDown();
						
						m_injectClikDownPos = m_injectClikPos;
						
						Vector3 worldPos = Camera.main.ScreenToWorldPoint( m_injectClikDownPos );
						
						// Example: button at x 2.0, press at world x 1.5, offset 0.5; slider
						// updates add it back to the pointer's world x.
						m_buttonDownDef.x = buttonComponent.transform.position.x - worldPos.x;
						
						                   
						// notify to the controller
						foreach( ButtonLMenu lMenu in m_buttonLMenuList ) {
							if( lMenu.m_enabled )
								lMenu.onButtonDown( buttonComponent.m_type );
						}
					}
				}
			}
		}
		else {
			
			if( m_currentElement ) {
				
				if( m_injectClikUp ) {
					
					// The release goes only to an enabled element and is delivered only when a
					// subscriber to notifyGuiElementUp exists.
					if( m_currentElement.m_enabled	) {
						if( notifyGuiElementUp != null ) {
							
							
							GuiElement backElement = m_currentElement;
							
							Button buttonComponent = m_currentElement.GetComponent<Button>();
							
							
							if( buttonComponent != null ) {
								
								if( buttonComponent.m_isEnableFeedback ) {
									buttonComponent.onMouseUp( true );
									
									if(	buttonComponent.m_soundEnabled ) {
										m_sndButtonGObject.audio.volume = SoundManager.getInstance().getSoundVolume();
										m_sndButtonGObject.audio.Play();
									}
									
									// notify to the controller
									foreach( ButtonLMenu lMenu in m_buttonLMenuList ) {
										if( lMenu.m_enabled )
											lMenu.onButtonUp( buttonComponent.m_type );
									}
								}
								else {
									// Buttons without feedback still receive the notification
									// below with backElement, which was captured before this
									// reset.
									m_currentElement = null;
								}
							}
							
							
							notifyGuiElementUp( backElement );
							m_currentElement = null;
						}
					}
					else {
						// A disabled element gets no release either, but is let go.
						m_currentElement = null;
					}
				}
				else if( m_injectClikRelPos != Vector3.zero ) {
					
					bool dragCutsorOut = false;
					GuiElement collBackElement;
					if( ! pick( m_injectClikPos, GuiElement.ElementType.NULL, out collBackElement ) ) {
						// The cursor counts as out if the ray hits nothing pickable or hits some
						// other element.
						dragCutsorOut = true;
					} else {
						if( collBackElement != m_currentElement ) {
							dragCutsorOut = true;	
						} 
					}
					
					Button buttonComponent = m_currentElement.GetComponent<Button>();
					if( buttonComponent != null ) {
						
						if( buttonComponent.m_isSlider )
						{
							Vector3 worldPos = Camera.main.ScreenToWorldPoint( m_injectClikPos );
							worldPos.x += m_buttonDownDef.x ;
							
							buttonComponent.update( m_injectClikRelPos, worldPos );
						}
						
						// The button decides whether leaving it cancels the press; true drops the
						// held element so no release follows.
						if( dragCutsorOut && buttonComponent.onMouseUpCutsorOut(false) )
						{
							m_currentElement = null;
						}
					}
				}
				
			}
			
			
			// Focus-down ends on any release, even when no element was held.
			if( m_injectClikUp ) {
				m_isFocusDown = false;
			}
		}
	}
	
	public void updateFocus() {
		
		GuiElement element;
		
		// Uses the last injected position, so injectClick should be called first in the frame.
		if( pick( m_injectClikPos, GuiElement.ElementType.NULL, out element ) ) {
			
			m_isFocus = true;
		}
		else {
			m_isFocus = false;
		}
	}

    public bool isFucus()
    {
        return m_isFocus ;
    }
	
	public bool isFucusDown() {
		return m_isFocusDown;
	}
	
	public void injectClick( Vector3 pos, bool down, bool up ) {
		
		m_injectClikPos = pos;
		m_injectClikDown = down;
		m_injectClikUp = up;
		// Example: last (100,50,0) and now (110,50,0) give (-10,0,0).
		m_injectClikRelPos = m_injectClikLastPos - m_injectClikPos;
		m_injectClikLastPos = m_injectClikPos;
		
	}
	
	public void init(){
	
		initGuiElements();
		
		 // Screen size is read after the elements are built.
		 m_screenWidth = Camera.main.GetScreenWidth();
		 m_screenHeight = Camera.main.GetScreenHeight();
	}
	
	
	private void initGuiElements() {
	
		m_guiCorePivot = new GameObject( "gui_pivot" );
		// The pivot sits under the camera's parent at its origin, so the GUI moves with the camera
		// rig.
		m_guiCorePivot.transform.parent = CameraController.getInstance().transform.parent;
		m_guiCorePivot.transform.localPosition = Vector3.zero;
		
		foreach( GameObject elementPrefab in m_elementPrefabs ) {
			GameObject element = (GameObject ) Instantiate( elementPrefab );
			  
			element.transform.parent = m_guiCorePivot.transform;
			
			Vector3 pos = element.transform.localPosition;
			// Each prefab's x and y are reset relative to the pivot; z is kept and gives the depth
			// order.
			pos.x = 0.0f ;
			pos.y = 0.0f ;
			element.transform.localPosition = pos;
		}
		
		
		// Collects every GuiElement in the scene, including those just instantiated, so each is
		// initialised and listed once here.
		GuiElement [] paths = FindObjectsOfType( typeof(GuiElement) ) as GuiElement [];
		
		foreach( GuiElement transform in paths ) {
			transform.init();
			m_elementList.Add( transform );
		}
		
		
		if( m_singleLoadElementPrefabs != null ){
			
			foreach( GameObject prefGO in m_singleLoadElementPrefabs ) {
				
				GuiElement pref = prefGO.GetComponent<GuiElement>();
				
				// A single-load prefab is skipped when an element with the same m_name is already
				// registered, e.g. one placed in the scene.
				if( pref && ( ! existElement( pref.m_name ) ) ){
					
					GameObject newGO = (GameObject ) Instantiate( prefGO ) ;
					
					pref = newGO.GetComponent<GuiElement>();
					
					pref.init();
					m_elementList.Add( pref );
					
					
					// Only the root and its direct children are registered; deeper descendants are
					// not.
					for( int i=0; i<newGO.transform.childCount; ++i ) {
						
						pref = newGO.transform.GetChild( i ).gameObject.GetComponent<GuiElement>();
				
						if( pref ) {
							pref.init();
							m_elementList.Add( pref );
						}
					}
					
				}
			}
		}
		
		
		// Find all menu buttons
		ButtonLMenu [] buttonLMenus = FindObjectsOfType( typeof(ButtonLMenu) ) as ButtonLMenu [];
		foreach( ButtonLMenu menu in buttonLMenus ) {
			addLMenu( menu );
		}
		
		
	}
	
	/// <summary>
	/// Must follow init: elements get postInit only after all of them were registered and
	/// initialised.
	/// </summary>
	public void postInit() {
	
		TextArea [] texts = FindObjectsOfType( typeof(TextArea) ) as TextArea [];
		foreach( TextArea text in texts ) {
			m_textAreaList.Add( text );
		}

		
		foreach( GuiElement element in m_elementList ) {
			element.postInit();
		}
	}
	
	public void cameraResizedOrRemoved( float relSize ) {
		// Example: relSize 0.5 and m_deltaLocalScale 0.2 take 0.1 off the pivot's x and y scale; z
		// stays as it is.
		float newScale = relSize*m_deltaLocalScale;
		Vector3 newScaleV = new Vector3( newScale ,newScale ,0.0f );
		m_guiCorePivot.transform.localScale -= newScaleV;
	}

	public bool pick( Vector3 screenPoint, GuiElement.ElementType elementType, out GuiElement guiElement ) {
		
		bool hasCollision = false;
		
		guiElement = null;
		
		Ray ray = Camera.main.ScreenPointToRay( screenPoint );

		RaycastHit hit;
		
		// Only colliders on m_layerMask within 500 units count; the nearest hit decides, so a
		// covered element is not found.
		if( Physics.Raycast( ray, out hit, 500.0f, m_layerMask ) ) {
			guiElement = hit.collider.GetComponent<GuiElement>();
			
			if( guiElement == null ) {
				// Colliders on child objects resolve to the GuiElement on their parent.
				guiElement = hit.collider.transform.parent.GetComponent<GuiElement>();
			}
			
			if( guiElement!=null ) {
				
				
				// pick with some type?
				if( (( guiElement.m_type == elementType ) ) 
					|| elementType == GuiElement.ElementType.NULL 
				) {
					
					
					// With a pick alpha, transparent texels are not hits: threshold 0.5 rejects a
					// texel with alpha 0.3.
					if( guiElement.m_pickAlpha>0.0f ){
						Texture2D tex2d =(Texture2D) hit.collider.renderer.material.mainTexture;
						
						Color pickColor = Utils.pickTextureColor( tex2d, hit.textureCoord );
						
						if( pickColor.a >= guiElement.m_pickAlpha ) {
							hasCollision = true;
						}
					}
					else {
						hasCollision = true;
					}
				}
			}
		}
		
		
		
		return hasCollision;
	}
	
	public ButtonLMenu getButtonLMenu( string name ) {
		
		foreach( ButtonLMenu buttonTmp in m_buttonLMenuList ) {
			if( buttonTmp.m_name == name ) {
				return buttonTmp;
			}
		}
		return null;
	}
	
	public void addLMenu( ButtonLMenu menu ) {
		
		m_buttonLMenuList.Add( menu );
		// Each registered menu is announced to the GuiListener singleton.
		GuiListener.getInstance().onInitLMenu( menu );
	}
	
	public GuiElement getElement( string name ) {
		
		foreach( GuiElement element in m_elementList ) {
			if( element.m_name == name ) {
				return element;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Matches the GameObject name, not the element's m_name as getElement does.
	/// </summary>
	public GuiElement getElementByGOName( string name ) {
		
		foreach( GuiElement element in m_elementList ) {
			if( element.name == name ) {
				return element;
			}
		}
		return null;
	}
	
	public bool existElementByGOName( string name ) {
		
		foreach( GuiElement element in m_elementList ) {
			if( element.name == name ) {
				return true;
			}
		}
		return false;
	}	
	
	public bool existElement( string name ) {
		
		foreach( GuiElement element in m_elementList ) {
			if( element.m_name == name ) {
				return true;
			}
		}
		return false;
	}
	
	public GameObject getObjectOfElement( string name ) {
		
		foreach( GuiElement element in m_elementList ) {
			if( element.m_name == name ) {
				return element.gameObject;
			}
		}
		return null;
	}
	
	public TextArea getTextArea( string name ) {
		
		foreach( TextArea element in m_textAreaList ) {
			if( element.m_guiElement && element.m_guiElement.m_name == name )
				return element;
		}
		return null;
	}
	
	public GuiElement getFocusElement() {
		
		return m_currentElement;
	}
	
	public GameObject getParentObject( string name ) {
		
		
		foreach( GuiElement element in m_elementList ) {
			if( element.m_name == name ) {
				return element.transform.parent.gameObject;
			}
		}
		return null;
	}
		
	public void shutdown() {
		
		FontManager.getInstance().free();
		// destroy it
		foreach( GuiElement element in m_elementList ) {
			element.onDestroy();
		}
	
	}
	
	
	public void addElement( GuiElement element, bool isCoreParent = false ) {
		
		element.init();
		m_elementList.Add( element );
		
		// The element is parented to the pivot only after postInit has run.
		element.postInit();
		
		if( isCoreParent ) {
			element.transform.parent = m_guiCorePivot.transform;
		}
	}
	
	public void destroyElement( GuiElement element ) {
		// Removed from the registry first, so lookups stop finding it while Destroy is still
		// pending.
		m_elementList.Remove( element );
		Destroy( element.gameObject );
	}
	
}
