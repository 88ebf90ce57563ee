/*
 * Lays out a string as one quad per character and writes it into a Unity mesh, either its own or
 * one shared with other text areas. init picks the font, binds the mesh and renderer, sets the
 * first text, then builds and applies hiding, render queue, colour and scale. build reads the
 * mesh's current vertex, UV and triangle lists through FontManager, appends new quads and records
 * their range in m_beginIndex and m_endIndex. move and scaleAndMove use that range so that only
 * this area's vertices change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TextArea : MonoBehaviour
{
    public bool m_isBuildInSharedMesh = true; // построить область на мэше фонта, если false, то создать новый объект на выбранный фонт с текстом m_text
    public GameObject m_sharedObject;
    /// <summary>
    /// When set, init takes the text from LanguageManager by this key instead of using m_text.
    /// </summary>
    public string m_textTag = string.Empty;
    public string m_fontName = string.Empty; // имя фонта, из FontManager - описывает атлас символов и вершинный мэш
    public string m_text = string.Empty;     // текст
    public bool m_isHideOnStart = true;      // будет ли массив вершин скрыт при построении
    public bool m_isBuildSingle = false;
    public Vector2 m_scale = Vector2.zero;   // масштабирование мэша
    public enum Align {
        DEFAULT = 0,
        CENTER,
        LEFT,
        RIGHT
    }
    public Align m_align = Align.LEFT;
    public Color m_color = Color.white;

    [HideInInspector] public GuiElement m_guiElement;
    [HideInInspector] public Vector3 m_userPosition = Vector3.zero;

    private Font m_font;
    private GuiManager m_guiManager;
    private Mesh m_mesh;
    private GameObject m_gameObject;
    /// <summary>
    /// Start and exclusive end of this area's vertices in the mesh. buildChar adds one triangle
    /// index per vertex, equal to its position, so triangle counts double as vertex indices.
    /// </summary>
    private int m_beginIndex;
    private int m_endIndex;
    private int score;
    private bool m_initialized = false;

    public RenderQueueGroups.QueueGroup m_renderQueue = RenderQueueGroups.QueueGroup.RQ_GUI_TEXTAREA;


    /// <summary>
    /// Font lookup runs on every call, but mesh setup and the initial text run only once. Repeated
    /// calls rebuild, re-hide and rescale the text again; in a shared mesh the old range is
    /// collapsed.
    /// </summary>
    public void init() {
        m_guiManager = GuiManager.getInstance();
        if (m_fontName != string.Empty) {
            m_font = FontManager.getInstance().getFont(m_fontName);
        }
        else {
            m_font = FontManager.getInstance().getDefaultFont();
        }

        if ( !m_initialized ) {
	        m_initialized = true;
	        // Components are added to this object here, so the once-guard keeps them from being
	        // added a second time.
	        if(!m_isBuildInSharedMesh) {
	            m_mesh = new Mesh();
	            m_gameObject = gameObject;
	            m_gameObject.transform.parent = transform;
	            m_gameObject.AddComponent<MeshRenderer>();
	            m_gameObject.AddComponent<MeshFilter>().mesh = m_mesh;
	            m_gameObject.renderer.material = m_font.m_material;
	        }
	        else
	        {
                // Without a shared object the font's own mesh and object are used and their
                // material is left alone. With one, its material is replaced by the font's.
                if (m_sharedObject == null)
                {
	                m_mesh = m_font.m_mesh;
	                m_gameObject = m_font.m_gameObject;
                }
                else
                {
                    m_mesh = m_sharedObject.GetComponent<MeshFilter>().mesh;
                    m_gameObject = m_sharedObject;
                    m_gameObject.renderer.material = m_font.m_material;
                }
	        }

            // A text tag wins over m_text. In shared mode setText only stores the text, and the
            // build below draws it.
            if (m_textTag != string.Empty) {
                setText(LanguageManager.getInstance().getValue(m_textTag));
            }
            else if (m_text != string.Empty) {
                setText(m_text);
            }
	    }

        if(m_isBuildInSharedMesh) {
            build();
        }
        // In shared mode this hides the shared object's renderer, so every area drawn by it is
        // hidden with this one.
        if(m_isHideOnStart) {
            m_gameObject.renderer.enabled = false;
        }

        // A RenderQueue component on this object takes precedence. Otherwise the group in
        // m_renderQueue is applied to the mesh's object.
        RenderQueue rq = GetComponent<RenderQueue>();
        if (!rq) {
            RenderQueueGroups.getInstance().setRenderQueue(m_gameObject, m_renderQueue, false);
        }
        else {
            rq.setQueue();
        }

        // The colour goes on the renderer's material, so in shared mode all areas on that object
        // show the latest colour set.
        m_gameObject.renderer.material.color = m_color;
        // With the default zero scale and zero move this changes no vertex.
        scaleAndMove(m_scale, Vector2.zero);
    }


    public void setFont(Font font)
    {
        m_font = font;

	    // Rebinds the mesh and object the same way init does. In own mode only the material
	    // changes, so the colour is put back on it below.
	    if(m_isBuildInSharedMesh) {
            if (m_sharedObject == null)
            {
	            m_mesh = m_font.m_mesh;
	            m_gameObject = m_font.m_gameObject;  
            }
            else
            {
                m_mesh = m_sharedObject.GetComponent<MeshFilter>().mesh;
                m_gameObject = m_sharedObject.gameObject;
                m_gameObject.renderer.material = m_font.m_material;
            }
	    }
	    else
	    {
	        m_gameObject.renderer.material = m_font.m_material;    
	    }
	    m_gameObject.renderer.material.color = m_color;
	    build();
    }

    public void setText(string text)
    {
        m_text = text;
        
	    // In own mode the text is rebuilt now. In shared mode it is only stored and shows after
	    // the next init or setFont.
	    if(!m_isBuildInSharedMesh) {
	        build();
	    }
    }

    public void setColor(Color color)
    {
        m_color = color;
        // Needs init or setFont to have set m_gameObject first.
        m_gameObject.renderer.material.color = m_color;
    }

    /// <summary>
    /// Empty text returns without touching the mesh. Every later step indexes the area's first
    /// vertex, so at least one character must have a frame.
    /// </summary>
    private void build()
    {
        if (m_text.Length > 0)
        {
            Vector3 pos = Vector3.zero;
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvCoords = new List<Vector2>();
            List<int> triangles = new List<int>();
            List<Vector3> normals = new List<Vector3>();

            if(!m_isBuildInSharedMesh) {
                // Clearing the own mesh makes the lists come back empty, so the text starts at
                // vertex 0. A shared mesh keeps the other areas' data.
                m_mesh.Clear();
            }
            FontManager.getInstance().getVertices(m_mesh, ref vertices);
            FontManager.getInstance().getCoords(m_mesh, ref uvCoords);
            FontManager.getInstance().getTriangles(m_mesh, ref triangles);
            // A range built before for this area is collapsed, so its old text no longer shows.
            for (int i = m_beginIndex; i < m_endIndex && i < vertices.Count; ++i) {
                vertices[i] = Vector3.zero;
            }

            // New quads are appended after everything already in the mesh. The collapsed old range
            // stays in the arrays, so each rebuild in a shared mesh grows it by six vertices per
            // drawn character.
            m_beginIndex = triangles.Count;

            float verticalInterval = m_font.m_kerning;
            Vector2 posOffset = Vector2.zero;
            Vector2 sizeCoords = m_font.m_size;
            int frame;

            // сдвиг начального символа, если есть отступ символа
            frame = m_font.getFrame(System.Convert.ToInt32(m_text[0]));
            pos.x -= sizeCoords.x * m_font.getMinIndent(frame).x;

            foreach (char iter in m_text)
            {
                int charAsInt = System.Convert.ToInt32(iter);
                frame = m_font.getFrame(charAsInt);     // ищем фрэйм для символа

                // Each character's kerning is added both before and after its quad, plus a
                // font-wide step of m_kerning times the glyph width. With width 20, m_kerning 0.5
                // and kerning 2, the pen moves 2 + 10 + 2 = 14.
                float indentForSymb = m_font.getKerning(charAsInt);     // размер отступа для символа
                pos.x += indentForSymb;

                // Characters with no frame leave no quad but still advance the pen, leaving a gap.
                if(frame != -1) {
                    buildChar(ref pos, sizeCoords, posOffset, frame, ref vertices, ref uvCoords, ref triangles);
                }

                pos.x += verticalInterval * sizeCoords.x + indentForSymb;
                indentForSymb = 0.0f;
            }

            m_endIndex = triangles.Count;

            // в зависимости от параметра align, произвести сдвиг
            switch (m_align) {
                case Align.CENTER: {
                    // Only this text's range is measured and shifted; other areas in a shared mesh
                    // keep their place. Width comes from its first vertex (first quad's left edge)
                    // to the second-to-last (last quad's right edge). For example, 0 to 90 shifts
                    // the text 45 to the left.
                    float x = (vertices[vertices.Count - 2].x - vertices[m_beginIndex].x) * 0.5f;
                    // The first vertex is a glyph's bottom edge and the third its top edge, at pos.y
                    // minus the height. Half of the difference centres the line vertically on the
                    // pen position.
                    float y = (vertices[m_beginIndex].y - vertices[m_beginIndex + 2].y) * 0.5f;

                    for (int i = m_beginIndex; i < vertices.Count; ++i) {
                        Vector3 tmpVec = vertices[i];
                        tmpVec.x -= x;
                        tmpVec.y += y;

                        vertices[i] = tmpVec;
                    }

                    break;
                }
                // Shifts by the full width, so the last quad's right edge ends where the first
                // quad's left edge began; a run from 0 to 90 becomes -90 to 0.
                case Align.RIGHT: {
                    float x = vertices[vertices.Count - 2].x - vertices[m_beginIndex].x;
                    float y = (vertices[m_beginIndex].y - vertices[m_beginIndex + 2].y) * 0.5f;

                    for (int i = m_beginIndex; i < vertices.Count; ++i) {
                        Vector3 tmpVec = vertices[i];
                        tmpVec.x -= x;
                        tmpVec.y += y;

                        vertices[i] = tmpVec;
                    }

                    break;
                }
                // Left alignment keeps x as built and only centres the line vertically. DEFAULT
                // applies no shift at all.
                case Align.LEFT: {
                    float y = (vertices[m_beginIndex].y - vertices[m_beginIndex + 2].y) * 0.5f;

                    for (int i = m_beginIndex; i < vertices.Count; ++i) {
                        Vector3 tmpVec = vertices[i];
                        tmpVec.y += y;

                        vertices[i] = tmpVec;
                    }

                    break;
                }
                default:
                    break;
            }

            // заполняем нормали к плоскости модели
            for (int i = 0; i < vertices.Count; ++i) {
	        normals.Add(-Vector3.forward);
            }

            // Vertices are assigned before triangles, so when Unity checks the new indices they do
            // not point past the vertex array.
            m_mesh.vertices = vertices.ToArray();
            m_mesh.uv = uvCoords.ToArray();
            m_mesh.triangles = triangles.ToArray();
            m_mesh.normals = normals.ToArray(); 
        }
    }


    /// <summary>
    /// Appends one quad as two unshared triangles at the pen. Vertices 0, 1 and 4 lie at pos.y
    /// minus the scaled max indent y, and 2, 3 and 5 at pos.y minus the height plus the scaled min
    /// indent y. Vertices 0, 2 and 3 share the left edge and 1, 4 and 5 the right. With size
    /// (20,30), min indent (0.1,0.2), max (0.15,0.05) and pos zero, x runs from 2 to 17 and y from
    /// -1.5 to -24.
    /// </summary>
    public void buildChar(ref Vector3 pos, Vector2 size, Vector2 sizeUV, int frameNumber,
                          ref List<Vector3> vertices, ref List<Vector2> uvCoords, ref List<int> triangles)
    {
            Vector2 minIndent = m_font.getMinIndent(frameNumber);
            Vector2 maxIndent = m_font.getMaxIndent(frameNumber);

            float indentLeft = size.x * minIndent.x;          // левый индент в пикселях
            float indentRight = size.x * maxIndent.x;          // правый индент в пикселях
            float indentBottom = size.y * maxIndent.y;         // нижний индент в пикселях
            float indentUp = size.y * minIndent.y;             // верхний индент в пикселях

            Vector3 tmpVec = Vector3.zero;
            tmpVec.Set(pos.x + indentLeft, pos.y - indentBottom, 0.0f);     // добавляем шесть вершин квадрата
            vertices.Add(tmpVec);

            tmpVec.Set(pos.x + size.x - indentRight, pos.y - indentBottom, 0.0f);
            vertices.Add(tmpVec);

            tmpVec.Set(pos.x + indentLeft, pos.y - size.y + indentUp, 0.0f);
            vertices.Add(tmpVec);

            tmpVec.Set(pos.x + indentLeft, pos.y - size.y + indentUp, 0.0f);
            vertices.Add(tmpVec);

            tmpVec.Set(pos.x + size.x - indentRight, pos.y - indentBottom, 0.0f);
            vertices.Add(tmpVec);

            tmpVec.Set(pos.x + size.x - indentRight, pos.y - size.y + indentUp, 0.0f);
            vertices.Add(tmpVec);


	    int tmpInd = 0;
            // Each index equals the list's count before the add. It matches the vertex just
            // appended only while the mesh holds one index per vertex.
            tmpInd = triangles.Count;
            triangles.Add(tmpInd);         // заполняем верхний треугольник
            tmpInd = triangles.Count;
            triangles.Add(tmpInd);
            tmpInd = triangles.Count;
            triangles.Add(tmpInd);

            tmpInd = triangles.Count;         // заполняем нижний треугольник
            triangles.Add(tmpInd);
            tmpInd = triangles.Count;
            triangles.Add(tmpInd);
            tmpInd = triangles.Count;
            triangles.Add(tmpInd);


            Vector2[] uvCoordsTemp = new Vector2[6];

            // Negative frames get zero UVs. build only calls this for frames other than -1.
            if (frameNumber < 0) {
                uvCoordsTemp[0] = Vector2.zero;
                uvCoordsTemp[1] = Vector2.zero;
                uvCoordsTemp[2] = Vector2.zero;
                uvCoordsTemp[3] = Vector2.zero;
                uvCoordsTemp[4] = Vector2.zero;
                uvCoordsTemp[5] = Vector2.zero;
            }
            else {
                uvCoordsTemp = m_font.getCoords(frameNumber);
            }

            // sizeUV is added to the left-edge corners and subtracted from the right-edge ones.
            // build passes zero, so atlas coordinates are used as they are.
            uvCoords.Add(uvCoordsTemp[0] + sizeUV);
            uvCoords.Add(uvCoordsTemp[1] - sizeUV);
            uvCoords.Add(uvCoordsTemp[2] + sizeUV);
            uvCoords.Add(uvCoordsTemp[3] + sizeUV);
            uvCoords.Add(uvCoordsTemp[4] - sizeUV);
            uvCoords.Add(uvCoordsTemp[5] - sizeUV);
    }

    public void move(float x, float y)
    {
        Vector3[] vertices = m_mesh.vertices;
        // Only this area's range is shifted, and the loop stops at its end. The whole vertex array
        // is read and written back because Unity's mesh vertices are set as one array.
        for(int i = 0; i < vertices.Length; ++i) {
            if(i >= m_beginIndex && i < m_endIndex) {
                vertices[i].x += x;
                vertices[i].y += y;
	    }
	    else if(i >= m_endIndex) {
	        break;
	    }
        }
        m_mesh.vertices = vertices;
    }

    public void scaleAndMove(Vector2 scale, Vector2 move)
    {
        Vector3[] vertices = m_mesh.vertices;
        int indiceVertice = 0;
        int indiceSymbol = 0;
        float buf = 0.0f;
        Vector3 size = Vector3.zero;

        // Half of the scaled glyph size: each quad grows by this amount on every side.
        size.x = m_font.m_size.x * scale.x / 2.0f;
        size.y = m_font.m_size.y * scale.y / 2.0f;

        for(int i = 0; i < vertices.Length; ++i) {
            if(i >= m_beginIndex && i < m_endIndex) {
                // фильтруем вершину, которые надо двигать
                if(scale != Vector2.zero) {
                    // Vertices 0, 1 and 4 move by +size.y and 2, 3 and 5 by -size.y, so each
                    // quad's height grows by twice size.y.
                    if(indiceVertice == 0 || indiceVertice == 1 || indiceVertice == 4) {
                        vertices[i].y += size.y;
                    }
                    else {
                        vertices[i].y -= size.y;
                    }

                    // buf falls by 2·size.x per character, centred on the middle of the text. With
                    // size.x 10 and three characters, buf is 20, 0 and -20. The first quad's edges
                    // then move by -30 and -10, the second by -10 and +10, and the third by +10
                    // and +30.
                    buf = size.x * (m_text.Length - 1);   // компенсация смещения
                    if (indiceSymbol > 0) {
                        buf -= size.x * 2.0f * indiceSymbol;
                    }

                    if(indiceVertice == 0 || indiceVertice == 2 || indiceVertice == 3) {
                        vertices[i].x -= size.x + buf;
                    }
                    else {
                        vertices[i].x += size.x - buf;
                    }
                }

                if(move != Vector2.zero) {
                    vertices[i].x += move.x;
                    vertices[i].y += move.y;
                }

                // Six vertices make one quad, so the corner index wraps and the character count
                // goes up.
                if(++indiceVertice > 5) {
                    indiceVertice = 0;
                    ++indiceSymbol;
                }
            }
            else if(i >= m_endIndex) {
                break;
            }            
        }
        m_mesh.vertices = vertices;
    }
}
