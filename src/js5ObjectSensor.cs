/*
 * Reports tagged objects entering and leaving this trigger to the think component of the enclosing
 * js5Root, keeping one list per tag.
 */
using UnityEngine;

public class js5ObjectSensor : MonoBehaviour
{
    private js5Root _root;

    // Use this for initialization
    void Start()
    {
        // Searches this object and then its parents for the js5Root.
        _root = GetComponentInParent<js5Root>();
    }

    void OnTriggerStay(Collider other)
    {

    }

    void OnTriggerEnter(Collider other)
    {
        // Enter passes true and exit passes false, so each tagged object is added and later
        // removed; other tags are ignored.
        if (other.gameObject.tag == "FOOD") { _root._Think.DataListFood(other.gameObject, true); }
        else if (other.gameObject.tag == "KONPEITO") { _root._Think.DataListKonpeito(other.gameObject, true); }
        else if (other.gameObject.tag == "UNKO") { _root._Think.DataListUnko(other.gameObject, true); }
        else if (other.gameObject.tag == "TOY") { _root._Think.DataListToy(other.gameObject, true); }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "FOOD") { _root._Think.DataListFood(other.gameObject, false); }
        else if (other.gameObject.tag == "KONPEITO") { _root._Think.DataListKonpeito(other.gameObject, false); }
        else if (other.gameObject.tag == "UNKO") { _root._Think.DataListUnko(other.gameObject, false); }
        else if (other.gameObject.tag == "TOY") { _root._Think.DataListToy(other.gameObject, false); }
    }
}
