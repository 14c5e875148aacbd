/*
 * Places one copy of ItemTemplate as a child at every Nth vertex, taken either from the shared
 * mesh of the attached MeshFilter or from the raw vertices of a Ferr2D_Path when UsePath is set.
 * UpdateItems first destroys every existing child, so each rebuild replaces the whole set rather
 * than adding to it. It runs from Start only while firstInit is true, and ClearItems removes the
 * children without placing new ones.
 */
using UnityEngine;
using System.Linq;


[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class TALTADORItemsGenerator : MonoBehaviour
{
    /// <summary>
    /// Public, so the cleared flag is serialized with the object and a later Start does not rebuild
    /// the items.
    /// </summary>
    public bool firstInit = true;
    
	// Use this for initialization
	void Start()
    {
        // The items are placed once when the generator first starts.
        if (firstInit)
        {
            firstInit = false;
            UpdateItems();
        }
	}
    
    void TALTADORItemsGenerator_OnPathUpdatedEvent()
    {
        UpdateItems();
    }

	// Update is called once per frame
	void Update ()
    {    
	}

    public void ClearItems()
    {
        // The children are copied into a list first, because destroying a child while enumerating
        // the transform changes the collection being walked.
        foreach (var item in transform.Cast<Transform>().ToList())
        {
            DestroyImmediate(item.gameObject);
        }        
    }

    public void UpdateItems()
    {
        //delete all old items
        foreach (var item in transform.Cast<Transform>().ToList())
        {
            DestroyImmediate(item.gameObject);
        }
        
        // Both branches place items the same way and differ only in where the vertices come from.
        if(!UsePath)
        {
            meshFilter = GetComponent<MeshFilter>();

            // With no MeshFilter or no mesh, the old items are still removed and nothing new is
            // placed.
            if (meshFilter == null) return;
            if (meshFilter.sharedMesh == null) return;

            Vector3[] vertices = meshFilter.sharedMesh.vertices;

            int index = 0;
            foreach (var vertex in vertices)
            {
                // Index 0 always gets an item; with Nth = 3 and seven vertices, items go at
                // indices 0, 3 and 6.
                if (index %Nth == 0)
                {
                    // Vertices are in local space, so they are moved to world space before
                    // instantiating; parenting afterwards keeps that world position.
                    Vector3 transVertices = transform.TransformPoint(vertex);
                    GameObject obj = (GameObject)Instantiate(ItemTemplate, transVertices, new Quaternion());
                    obj.transform.parent = transform;
                }

                index++;
            }
        }
        else//using path
        {
            // The path vertices are 2D; the foreach below converts each one to a Vector3 with z =
            // 0 before transforming it.
            Vector2[] vertices = GetComponent<Ferr2D_Path>().GetVertsRaw().ToArray();
            
            int index = 0;
            foreach (Vector3 vertex in vertices)
            {
                if (index % Nth == 0)
                {
                    Vector3 transVertices = transform.TransformPoint(vertex);
                    GameObject obj = (GameObject)Instantiate(ItemTemplate, transVertices, new Quaternion());
                    obj.transform.parent = transform;
                }

                index++;
            }
        }
    }

    public GameObject ItemTemplate;

    public int CurrentCount = 0;

    public int Nth = 1;

    MeshFilter meshFilter;

    public bool UsePath = false;

    public enum ItemsShapes
    {
        SHAPE_LINE = 0,
        SHAPE_WAVE = 1,
        SHAPE_STAR = 2,
        SHAPE_TRIANGLE = 3,
        SHAPE_DIAMOND = 4,
        SHAPE_CIRCLE = 5,
        SHAPE_ARROW = 6
    }
}
