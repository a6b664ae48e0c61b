/*
 * Controller subclass with an empty per-frame Update; its setup comes from Controller.
 */
using UnityEngine;

public class NetworkController : Controller
{
    void Update()
    {

    }
}
