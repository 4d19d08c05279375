/*
 * Armour that switches both its renderer and its physics with where it sits. Lying in the world it
 * falls, collides and is drawn by a MeshRenderer; worn under a character it is kinematic, without
 * gravity or collider, and is drawn by a SkinnedMeshRenderer on the Body skeleton. Awake decides
 * once from the parent, and the Convert menu command flips the current state by hand, carrying the
 * old renderer's materials over.
 */
using UnityEngine;

public class Scr_EquipmentArmor : Equipment
{
    private Rigidbody rb;
    private BoxCollider bc;
    private SkinnedMeshRenderer armor;
    private SkinnedMeshRenderer body;
    public Material mat;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        bc = GetComponent<BoxCollider>();
        // A missing parent, or one whose name contains Environment, counts as the world; any other
        // parent is taken as the wearer.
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
        // Physics is changed only when both a Rigidbody and a BoxCollider were found; the renderer
        // is added either way.
        if(rb && bc)
        {
            rb.useGravity = true;
            rb.isKinematic = false;
            bc.enabled = true;
        }

        MeshRenderer newMeshRend = gameObject.AddComponent<MeshRenderer>();
        newMeshRend.sharedMaterial = mat;
    }

    void SetToSkinned()
    {
        body = transform.parent.Find("Body").GetComponent<SkinnedMeshRenderer>();

        if (rb && bc)
        {
            rb.useGravity = false;
            rb.isKinematic = true;
            bc.enabled = false;
        }

        MeshFilter meshFilter = GetComponent<MeshFilter>();

        SkinnedMeshRenderer newRend = gameObject.AddComponent<SkinnedMeshRenderer>();
        newRend.sharedMesh = meshFilter.sharedMesh;
        newRend.sharedMaterial = mat;

        // Reusing Body's bones and root bone makes the armour follow the same skeleton as the body
        // it is worn on.
        newRend.bones = body.bones;
        newRend.rootBone = body.rootBone;
    }

    //Editor enity
    [ContextMenu("Convert Mesh")]
    public void Convert()
    {
        if(GetComponent<MeshRenderer>() && transform.parent != null)
        {
            if (rb && bc)
            {
                rb.useGravity = false;
                rb.isKinematic = true;
                bc.enabled = false;
            }

            MeshRenderer curMeshRend = GetComponent<MeshRenderer>();
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            Material[] materials = curMeshRend.sharedMaterials;

            // An object holds one renderer, so the old one goes before the new one is added.
            DestroyImmediate(curMeshRend);

            SkinnedMeshRenderer newRend = gameObject.AddComponent<SkinnedMeshRenderer>();
            newRend.sharedMesh = meshFilter.sharedMesh;
            newRend.sharedMaterials = materials;
            

        }
        else
        {
            if (rb && bc)
            {
                rb.useGravity = true;
                rb.isKinematic = false;
                bc.enabled = true;
            }

            SkinnedMeshRenderer curRend = GetComponent<SkinnedMeshRenderer>();
            Material[] materials = curRend.sharedMaterials;
            DestroyImmediate(curRend);

            MeshRenderer newMeshRend = gameObject.AddComponent<MeshRenderer>();
            newMeshRend.sharedMaterials = materials;
        }
    }
}
