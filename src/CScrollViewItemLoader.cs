/*
 * Empty MonoBehaviour: its constructor, Start and Update contain no statements.
 */
using UnityEngine;


using UI;

public class CScrollViewItemLoader : MonoBehaviour {

    public CScrollViewItemLoader() {
    }

    void Start() {

    }
    
    /************************************************************************/

    void Update() {

    }
}
