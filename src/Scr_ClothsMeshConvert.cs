/*
 * Gives a mesh the renderer that fits where it sits: loose in the world it gets a plain
 * MeshRenderer, and worn under a character it gets a SkinnedMeshRenderer bound to that character's
 * Body skeleton. Awake makes the choice once with the material in mat, while the Convert menu
 * command flips the current renderer by hand and keeps the old renderer's materials.
 */
using UnityEngine;

public class Scr_ClothsMeshConvert : MonoBehaviour
{
    private SkinnedMeshRenderer armor;
    private SkinnedMeshRenderer body;
    public Material mat;
    void Awake()
    {
        // No parent, or a parent whose name contains Environment, means the piece lies in the
        // scene; any other parent is taken to be a character wearing it.
        if (!transform.parent || transform.parent.name.Contains("Environment"))
        {
            SetToMesh();
        }
        else
        {
            SetToSkinned();
        }
    }

    void SetToMesh()
    {
        MeshRenderer newMeshRend = gameObject.AddComponent<MeshRenderer>();
        newMeshRend.sharedMaterial = mat;
    }

    void SetToSkinned()
    {
        body = transform.parent.Find("Body").GetComponent<SkinnedMeshRenderer>();
        MeshFilter meshFilter = GetComponent<MeshFilter>();

        SkinnedMeshRenderer newRend = gameObject.AddComponent<SkinnedMeshRenderer>();
        newRend.sharedMesh = meshFilter.sharedMesh;
        newRend.sharedMaterial = mat;

        // Sharing Body's bone array and root bone makes this mesh deform with the same skeleton as
        // the body.
        newRend.bones = body.bones;
        newRend.rootBone = body.rootBone;
    }

    //Editor enity
    [ContextMenu("Convert Mesh")]
    public void Convert()
    {
        // Context-menu tool that flips between mesh and skinned renderer, keeping the materials
        // of the old renderer, which is destroyed at once (an object holds one renderer, and
        // Destroy is not allowed in edit mode).
        if (GetComponent<MeshRenderer>() && transform.parent != null)
        {
            MeshRenderer curMeshRend = GetComponent<MeshRenderer>();
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            Material[] materials = curMeshRend.sharedMaterials;

            DestroyImmediate(curMeshRend);

            SkinnedMeshRenderer newRend = gameObject.AddComponent<SkinnedMeshRenderer>();
            newRend.sharedMesh = meshFilter.sharedMesh;
            newRend.sharedMaterials = materials;


        }
        else
        {
            SkinnedMeshRenderer curRend = GetComponent<SkinnedMeshRenderer>();

            Material[] materials = curRend.sharedMaterials;
            DestroyImmediate(curRend);

            MeshRenderer newMeshRend = gameObject.AddComponent<MeshRenderer>();
            newMeshRend.sharedMaterials = materials;
        }
    }
}
