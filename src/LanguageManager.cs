/*
 * Keeps localized strings as a map from language name to a map from tag to text, filled from XML.
 * init parses the bundled English resource once; LoadingTags waits up to five seconds for a WWW
 * download and parses it if there is no error. setLanguage only switches to a language already
 * loaded, and getValue reads through the current language.
 */
using UnityEngine;
using System.IO;
using System.Xml;

using System.Collections;
using System.Collections.Generic;


public class LanguageManager : MonoBehaviour {
	
	
	public string[] m_pathFiles;
	
	
	public string 	m_currentLanguage;
	
	
	private bool 	m_initialized;

	private Dictionary<string, Dictionary<string, string> > m_tags = new Dictionary<string, Dictionary<string, string> > ();
	
	
	
	
	
	
	private static LanguageManager m_Instance = null; 
	
	
	public static LanguageManager getInstance() {
		return m_Instance;
	}
	
	
	private void initSingleton() {
		
		if( ! m_Instance ) {
			m_Instance = this;
		}
		else {
			Debug.Log( "Error! Create duplicate singleton" );
		}
		
	}
	
	void Awake() {
		
		initSingleton();
	
		m_initialized = false;
	}
	
	/// <summary>
	/// Coroutine: polls once per frame and gives up after about 5 seconds.
	/// </summary>
	IEnumerator LoadingTags( WWW www) {
		
		float tttt = Time.time;
		while( true ) {
			
			if ( www.isDone ) {
				// A failed download has no text to parse; its error is logged below.
				if ( string.IsNullOrEmpty( www.error ) ) {
					XmlTextReader textReader = new XmlTextReader( new StringReader( www.text ) );
					parseTags( textReader );
				}
				
				break;
			}
			
			if( Time.time-tttt > 5.0f ) {
				break;
			}
			
			yield return null;
		}
     	
		Debug.Log( "[LanguageManager] error:" + www.error );
		yield break;
    }
	
	private void parseTags( XmlTextReader textReader ) {
			
			// With no resolver, DTDs and external entities in the XML are not fetched.
			textReader.XmlResolver = null;
			
			string tagName = string.Empty;
			
			string langName = string.Empty;
			string textValue = string.Empty;
			while (textReader.Read()) {
				switch (textReader.NodeType) {
					case XmlNodeType.Element: // The node is an element.
				
						switch( textReader.Name ) {
							case "LanguageTags":
								langName = textReader.GetAttribute( "languageName" );
								Dictionary<string, string> dictionaryTmp = new Dictionary<string, string> ();   	
								// Add throws ArgumentException if a language name is loaded twice,
								// e.g. the same file from init and from a download.
								m_tags.Add( langName, dictionaryTmp );
								break;
							
							case "Tag": // The node is a <item> element (for example).
								// The tag key is the element's first attribute, whatever its name.
								tagName = textReader.GetAttribute( 0 );
								break;
						}
						
						break;

					case XmlNodeType.Text: // Store the text of the current tag.
						textValue = textReader.Value;
						
						// The text goes under the most recent language and tag; a repeated tag
						// within one language throws ArgumentException.
						m_tags[ langName ].Add( tagName, textValue );
						break;
				}					
			}
			
			textReader.Close();
	}
	
	public void init() {
		
		if( ! m_initialized ) {
			
			m_initialized = true;
			
			
			// Loading happens once; later calls do nothing even if the resource changed.
			TextAsset textAsset = (TextAsset) Resources.Load("xml/language_english_tag", typeof(TextAsset));
			
			XmlTextReader textReader = new XmlTextReader( new StringReader( textAsset.text ) );
			
			parseTags( textReader );
		}
	}
	
	public string getValue( string tag ) {
		
		if( m_currentLanguage != string.Empty ) {
			// An unknown language or tag throws KeyNotFoundException rather than returning empty.
			return m_tags[ m_currentLanguage ][ tag ] ;
		}
	
		return string.Empty;
	}
	
	public void setLanguage( string lnguageName ) {
		// Unknown names are ignored and the current language stays the same.
		if( m_tags.ContainsKey( lnguageName ) ) {
			m_currentLanguage = lnguageName;
		}
	}
}
