using UnityEngine;

public class Scr_ClothsMeshConvert : MonoBehaviour
{
    private SkinnedMeshRenderer armor;
    private SkinnedMeshRenderer body;
    public Material mat;
    void Awake()
    {
        // An object with no parent, or one under an object whose name contains "Environment", lies
        // in the world and gets a plain mesh renderer; anything else counts as worn.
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
        // The parent must have a child named "Body" with a SkinnedMeshRenderer, or this throws.
        body = transform.parent.Find("Body").GetComponent<SkinnedMeshRenderer>();
        MeshFilter meshFilter = GetComponent<MeshFilter>();

        SkinnedMeshRenderer newRend = gameObject.AddComponent<SkinnedMeshRenderer>();
        newRend.sharedMesh = meshFilter.sharedMesh;
        newRend.sharedMaterial = mat;

        // Sharing the body's bones and root bone makes the worn mesh deform with the character's
        // skeleton.
        newRend.bones = body.bones;
        newRend.rootBone = body.rootBone;
    }

    //Editor enity
    [ContextMenu("Convert Mesh")]
    public void Convert()
    {
        // Context-menu tool that flips between mesh and skinned renderer, copying the materials
        // across before the old renderer is destroyed.
        if (GetComponent<MeshRenderer>() && transform.parent != null)
        {
            MeshRenderer curMeshRend = GetComponent<MeshRenderer>();
            MeshFilter meshFilter = GetComponent<MeshFilter>();

            SkinnedMeshRenderer newRend = gameObject.AddComponent<SkinnedMeshRenderer>();
            newRend.sharedMesh = meshFilter.sharedMesh;
            newRend.sharedMaterials = curMeshRend.sharedMaterials;

            // Destroy takes effect at the end of the frame, so both renderers exist until then.
            Destroy(curMeshRend);


        }
        else
        {
            MeshRenderer newMeshRend = gameObject.AddComponent<MeshRenderer>();
            SkinnedMeshRenderer curRend = GetComponent<SkinnedMeshRenderer>();

            // Reaching this branch with no SkinnedMeshRenderer present throws here.
            newMeshRend.sharedMaterials = curRend.sharedMaterials;

            Destroy(curRend);
        }
    }
}
