/*
 * Keeps one shared render object per font material across scene loads, plus a list of loaded
 * fonts. The first init builds, for each distinct material among the scene's Font components, an
 * inactive child of the given parent with an empty mesh, keyed by material name, and loads every
 * font. Later init calls only move those objects under the new parent and hide them. Lookups
 * return the object or mesh by material name, or a Font by its m_name.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontManager : MonoBehaviour {
	public Vector3 m_pivotLocalPosition;
	public string m_defaulFontName;
	
	private bool m_initialized;
	
	private Dictionary<string, GameObject> m_fontObjects = new Dictionary<string, GameObject>();
	
	private List<Font> m_fonts = new List<Font>();
	
	private static FontManager m_Instance;
	public static FontManager getInstance()
	{
		return FontManager.m_Instance;
	}
	
	private void initSingleton()
	{
		if (!FontManager.m_Instance)
		{
			FontManager.m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	// Use this for initialization
	void Awake () {
		initSingleton();
			m_initialized = false;
			
			// The manager survives scene loads, so init may run again with a new parent.
			DontDestroyOnLoad(gameObject);
	}
	
	public void init(GameObject parent){
		if(m_initialized == false){
			m_initialized = true;
			
			List<Material> loadedMaterials = new List<Material>();
			
			Font[] fonts = (Font[])FindObjectsOfType(typeof(Font));
			foreach(Font font in fonts){
				if(!loadedMaterials.Contains(font.m_material)){
					GameObject fontParent = new GameObject(font.m_material.name);
					DontDestroyOnLoad(fontParent.gameObject);
					
					fontParent.transform.parent = parent.transform;
					fontParent.transform.localPosition = m_pivotLocalPosition;
					
					fontParent.gameObject.AddComponent<MeshRenderer>();
					fontParent.gameObject.AddComponent<MeshFilter>();
					
					fontParent.gameObject.GetComponent<MeshFilter>().mesh = new Mesh();
					fontParent.renderer.material = font.m_material;
					
					fontParent.active = false;
					
					// Dictionary.Add throws if two different materials share a name.
					m_fontObjects.Add(fontParent.name, fontParent);
					loadedMaterials.Add(font.m_material);
				}
				
				font.load();
				m_fonts.Add(font);
			}
		}
		else{
			foreach(KeyValuePair<string, GameObject> entry in m_fontObjects){
		        entry.Value.transform.parent = parent.transform;
				entry.Value.transform.localPosition = m_pivotLocalPosition;
				
				entry.Value.active = false;
		    }
		}
	}
	
	/// <summary>
	/// Unknown names throw KeyNotFoundException from the dictionary indexer.
	/// </summary>
	public Mesh getMeshFont(string name){
		return m_fontObjects[name].GetComponent<MeshFilter>().mesh;
	}
	
	public GameObject getGameObjectFont(string name){
		return m_fontObjects[name];
	}
	
	/// <summary>
	/// Appends to the caller's list without clearing it; an empty mesh adds nothing.
	/// </summary>
	public void getVertices(Mesh mesh, ref List<Vector3> vertices){
		int countVertices = mesh.vertices.Length;
		if(countVertices > 0){
			for(int i = 0; i < countVertices; i++){
				vertices.Add(mesh.vertices[i]);
			}
		}
	}
	
	public void getCoords(Mesh mesh, ref List<Vector2> coords){
		int countUV = mesh.uv.Length;
		if(countUV > 0){
			for(int i = 0; i < countUV; i++){
				coords.Add(mesh.uv[i]);
			}
		}
	}
	
	public void getTriangles(Mesh mesh, ref List<int> triangles){
		int countTris = mesh.triangles.Length;
		if(countTris > 0){
			for(int i = 0; i < countTris; i++){
				triangles.Add(mesh.triangles[i]);
			}
		}
	}
	
	/// <summary>
	/// Returns the first font with a matching m_name, or null.
	/// </summary>
	public Font getFont(string name){
		foreach(Font font in m_fonts){
			if(font.m_name == name){
				return font;
			}
		}
		return null;
	}
	
	public Font getDefaultFont(){
		Font font = null;
		font = getFont(m_defaulFontName);
		return font;
	}
	
	/// <summary>
	/// Detaches the objects from their parent, so destroying that parent no longer destroys them
	/// with it.
	/// </summary>
	public void free(){
		foreach(KeyValuePair<string, GameObject> entry in m_fontObjects){
			entry.Value.transform.parent = null;
		}
	}
}
