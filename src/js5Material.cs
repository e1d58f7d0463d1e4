/*
 * Records, for each serialized link entry, the material instances on the linked skinned mesh and
 * lets callers pick one by name or by list position. Picking puts that recorded material back into
 * its recorded slot and marks only that entry active. Start reads the link name and renderer
 * through js5Parts via js5Root, so it relies on js5Parts.Start having already filled its lookup.
 */
using UnityEngine;
using System.Collections.Generic;


public class js5Material : MonoBehaviour
{
    [System.Serializable] public struct MaterialData
    {
        public string name;
        public Material mat;
        public int matidx;
        public bool active;
    }

    [System.Serializable] public struct MaterialList
    {
        public string linkName;
        public GameObject linkGO;
        public SkinnedMeshRenderer linkSmr;
        public List<MaterialData> matsData;
    }

    private js5Root _root;

    /// <summary>
    /// Each entry needs linkGO and matsData set beforehand; Start fills in linkName and linkSmr.
    /// </summary>
    [SerializeField]
    public List<MaterialList> _MatList = new List<MaterialList>();

    void Start()
    {
        _root = GetComponent<js5Root>();
        for (int i = 0; i < _MatList.Count; ++i)
        {
            MaterialList matlist = _MatList[i];
            js5Parts.ModelObject modelObject;
            // The returned key becomes linkName, which ChangeMaterial matches against; an
            // unregistered GameObject gives an empty name and a default ModelObject.
            matlist.linkName = _root._Parts.GetModelObject(matlist.linkGO, out modelObject);
            matlist.linkSmr = modelObject.smr;
            // Reading smr.materials yields per-renderer instances whose names carry the "
            // (Instance)" suffix, which is stripped below so callers can use the plain material
            // name.
            for (int j = 0; j < modelObject.smr.materials.Length; ++j)
            {
                MaterialData matdata;
                matdata.active = true;
                matdata.mat = modelObject.smr.materials[j];
                matdata.matidx = j;
                matdata.name = modelObject.smr.materials[j].name.Replace(" (Instance)", string.Empty);

                {
                    // Inserting at the front reverses slot order: materials A, B, C become
                    // matsData C(2), B(1), A(0), placed ahead of any entries set in the Inspector.
                    matlist.matsData.Insert(0, matdata);
                }
            }
            // MaterialList is a struct, so the copy must be written back for linkName and linkSmr
            // to stick.
            _MatList[i] = matlist;
        }
    }

    public void ChangeMaterial(string linkName, string matName)
    {
        for (int m = 0; m < _MatList.Count; ++m)
        {
            MaterialList matlist = _MatList[m];
            if (matlist.linkName == linkName)
            {
                // matsData is a List reference shared with the stored struct, so changes made
                // through matlist.matsData[j] reach _MatList without a write-back.
                for (int j = 0; j < _MatList[m].matsData.Count; ++j)
                {
                    MaterialData matdata;
                    matdata = matlist.matsData[j];
                    if (matdata.name == matName)
                    {
                        // The materials getter returns an array copy, so the slot is changed on
                        // the copy and then assigned back to the renderer.
                        Material[] mats = matlist.linkSmr.materials;
                        mats[matdata.matidx] = matdata.mat;
                        matlist.linkSmr.materials = mats;
                        matdata.active = true;
                        matlist.matsData[j] = matdata;
                    }
                    else if (matdata.active == true)
                    {
                        matdata.active = false;
                        matlist.matsData[j] = matdata;
                    }
                }
            }
        }
    }


    /// <summary>
    /// idx is a position in matsData, not a material slot; after the reversed fill in Start with
    /// three materials and no preset entries, idx 0 selects matidx 2.
    /// </summary>
    public void ChangeMaterial(string linkName, int idx)
    {
        for (int m = 0; m < _MatList.Count; ++m)
        {
            MaterialList matlist = _MatList[m];
            if (matlist.linkName == linkName)
            {
                for (int j = 0; j < _MatList[m].matsData.Count; ++j)
                {
                    MaterialData matdata = matlist.matsData[j];
                    if (j == idx)
                    {
                        Material[] mats = matlist.linkSmr.materials;
                        mats[matdata.matidx] = matdata.mat;
                        matlist.linkSmr.materials = mats;
                        matdata.active = true;
                        matlist.matsData[j] = matdata;
                    }
                    else if (matdata.active == true)
                    {
                        matdata.active = false;
                        matlist.matsData[j] = matdata;
                    }
                }
            }
        }
    }
 
}
