/*
 * A StoreFrontView subclass that adds only an empty Start method.
 */
using Package.StoreFront;
using UnityEngine;

public class SVStoreFrontView : StoreFrontView {
    private void Start() { }
}
