/*
 * Loads a bitmap font: parses Char elements from XML text into a map from character code to frame
 * number and kerning, then cuts the font texture into a grid of equal frames. For each frame it
 * stores six UV coordinates trimmed to the glyph's visible border, plus the trimmed indents as
 * fractions of a frame. load reads a resource text and runs parseFile once, and parseFile does the
 * XML pass before the grid pass. Afterwards getFrame turns a character code into a frame index,
 * which getCoords, getMinIndent and getMaxIndent all share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml;
using System;


public class Font : MonoBehaviour 
{
	/// <summary>
	/// One glyph entry: which texture frame to draw and how much kerning to apply.
	/// </summary>
	public struct Char
	{
		public int m_frameNumber;
		public float m_kerning;
	}

	public string m_name;
	public string m_filePath;
	public int m_frameWidth = 0;
	public int m_frameHeight = 0;
	public int m_frameCount = 0;
	public Vector2 m_size = Vector2.zero;
	public Vector2 m_quadSize = Vector2.zero;

	public float m_kerning;
	//--------------------

	public Material m_material = null;
	[HideInInspector]
	public string m_materialName = string.Empty;

	/// <summary>
	/// Keyed by character code; a later Char element with the same code replaces the earlier one.
	/// </summary>
	private Dictionary<int, Char> m_frames = new Dictionary<int, Char>();

	[HideInInspector]
	public Mesh m_mesh = null;

	[HideInInspector]
	public GameObject m_gameObject = null;

	[HideInInspector]
	public Vector2 m_sizeUV = Vector2.zero;

	/// <summary>
	/// These three lists are filled in the same loop, so index n in each refers to the same frame,
	/// counted left to right and row by row from the top.
	/// </summary>
	private List<Vector2[]> m_uvCoords = new List<Vector2[]>();
	private List<Vector2> m_quadMinIndents = new List<Vector2>();
	private List<Vector2> m_quadMaxIndents = new List<Vector2>();

	[HideInInspector]
	public bool m_isLoaded = false;
	//------------------
	// Use this for initialization
	void Awake ()
	{
		m_isLoaded = false;
	}

	public void load()
	{
		load(m_filePath);
	}

	private IEnumerator LoadingFont(WWW www)
	{
		float startTime = Time.time;

		while(true)
		{
			if(www.isDone)
			{
				XmlTextReader reader = new XmlTextReader(new StringReader(www.text));
				
				parseFile(reader);
				
				//---------------------
				break;
			}
			else
			{
				if((Time.time - startTime) > 5.0f)
				{
					break;
				}
			}

			yield return null;
		}

		Debug.Log("[FONT] error:" + www.error);

		yield break;
	}

	public void load(string filePath)
	{
		// m_isLoaded is set before parsing, so later calls do nothing, even if parsing throws.
		if(m_isLoaded == false)
		{
			m_isLoaded = true;
			
			TextAsset tAsset = ((TextAsset) Resources.Load("xml/font_eng", typeof(TextAsset)));
			XmlTextReader reader = new XmlTextReader(new StringReader(tAsset.text));
			
			parseFile(reader);
		}
	}

	private void parseFile(XmlTextReader reader)
	{
		if(reader != null)
		{
			while (reader.Read()) 
			{
				
				XmlNodeType nType = reader.NodeType;
				
				switch (nType)
				{
				case XmlNodeType.Element:
					
					string name = reader.Name;
					
					switch (name)
					{
						case "Char":
							// Convert.ToUInt16 and Convert.ToInt32 throw on text that is not a
							// number in range, which ends the parse.
							UInt16 ascii = System.Convert.ToUInt16(reader.GetAttribute("ascii"));
							int frameNumber = System.Convert.ToInt32(reader.GetAttribute("frameNumber"));

							string tempKerning = reader.GetAttribute("kerning");
							float kerning = 0.0f;
							if(tempKerning != string.Empty)
							{
								kerning = (float) System.Convert.ToDouble(tempKerning);
							}
							//------------

							Char frameAndKerning = new Char();
							frameAndKerning.m_frameNumber = frameNumber;
							frameAndKerning.m_kerning = kerning;

							if(m_frames.ContainsKey(ascii) == true)
							{
								m_frames[ascii] = frameAndKerning;
							}
							else
							{
								m_frames.Add(ascii, frameAndKerning);
							}
							break;
					}
					break;
				}
			}
			//end of parse XML
			//----------------

			m_mesh = FontManager.getInstance().getMeshFont(m_material.name);
			m_gameObject = FontManager.getInstance().getGameObjectFont(m_material.name);

			// Frames per row and column use integer division, so m_frameWidth and m_frameHeight
			// must be non-zero. Example: a 512-pixel-wide texture with 32-pixel frames gives 16
			// columns and fx = 0.0625.
			int countX = m_gameObject.renderer.material.mainTexture.width / m_frameWidth;
			int countY = m_gameObject.renderer.material.mainTexture.height / m_frameHeight;

			float fx = 1.0f / (float) countX;
			float fy = 1.0f / (float) countY;


			// Top-left corner of the current cell in UV space: V starts at 1 and falls by fy for
			// each row, and U starts at 0 and rises by fx for each column.
			Vector2 quadVec = Vector3.zero;
			quadVec.Set(0, 1);

			for(int j = 0; j < countY; ++j)
			{
				for(int i = 0; i < countX; ++i)
				{
					// Six corners make two triangles, with indices 1 and 4 and indices 2 and 3
					// holding the same corner. The grid-cell values only bound the border scan and
					// are overwritten below.
					Vector2[] uvList = new Vector2[6];

					uvList[0] = quadVec;//quad-left-bottom

					uvList[1] = quadVec;//quad-right-bottom
					uvList[1].x += fx;

					uvList[2] = quadVec;//quad-left-top
					uvList[2].y -= fy;

					uvList[3] = uvList[2];
					uvList[4] = uvList[1];
					
					uvList[5] = quadVec;//quad-right-top
					uvList[5].x += fx;
					uvList[5].y -= fy;

					Vector2 minIndent = Vector2.zero;
					Vector2 maxIndent = Vector2.zero;
					Vector2 minCoordTexture = Vector2.zero;
					Vector2 maxCoordTexture = Vector2.zero;

					Utils.getBorderByAlpha((Texture2D) m_material.mainTexture, uvList[2], uvList[1], ref minCoordTexture, ref maxCoordTexture, 3, 3, ref minIndent, ref maxIndent);

					// Turns a pixel indent into a fraction of the frame: a 4-pixel indent in a
					// 32-pixel frame gives 1 / (32 / 4) = 0.125, and an indent of 0 gives 1 /
					// infinity = 0.
					minIndent.x = 1.0f / (m_frameWidth / minIndent.x);
					minIndent.y = 1.0f / (m_frameHeight / minIndent.y);
					
					maxIndent.x = 1.0f / (m_frameWidth / maxIndent.x);
					maxIndent.y = 1.0f / (m_frameHeight / maxIndent.y);
					
					m_quadMinIndents.Add(minIndent);
					m_quadMaxIndents.Add(maxIndent);

					Vector2 minUV = Vector2.zero;
					Vector2 maxUV = Vector2.zero;

					// Pixel coordinates from the border scan become UVs by dividing by the texture
					// size; for example, x 96 in a 512-wide texture gives 0.1875.
					minUV.x = minCoordTexture.x / m_material.mainTexture.width;
					minUV.y = minCoordTexture.y / m_material.mainTexture.height;

					maxUV.x = maxCoordTexture.x / m_material.mainTexture.width;
					maxUV.y = maxCoordTexture.y / m_material.mainTexture.height;

					uvList[0].x = minUV.x;
					uvList[0].y = maxUV.y;

					uvList[1].x = maxUV.x;
					uvList[1].y = maxUV.y;

					uvList[2].x = minUV.x;
					uvList[2].y = minUV.y;

					uvList[3].x = minUV.x;
					uvList[3].y = minUV.y;

					uvList[4].x = maxUV.x;
					uvList[4].y = maxUV.y;
					
					uvList[5].x = maxUV.x;
					uvList[5].y = minUV.y;

					m_uvCoords.Add(uvList);
					quadVec.x += fx;
				}

				quadVec.y -= fy;
				quadVec.x = 0;
			}
		}
		//end of XML reader
		//-----------------
		reader.Close();
	}

	public int getFrame(int ascii)
	{
		if(m_frames.ContainsKey(ascii))
		{
			return m_frames[ascii].m_frameNumber;
		}
		// -1 marks a character code with no Char entry.
		return -1;
	}

	public Vector2[] getCoords(int frameNubmer)
	{
		return m_uvCoords[frameNubmer];
	}

	public float getKerning(int ascii)
	{
		// Unlike getFrame, this throws KeyNotFoundException for an unknown code.
		return m_frames[ascii].m_kerning;
	}

	public Vector2 getMinIndent(int frameNubmer)
	{
		return m_quadMinIndents[frameNubmer];
	}

	public Vector2 getMaxIndent(int frameNubmer)
	{
		return m_quadMaxIndents[frameNubmer];
	}
}
