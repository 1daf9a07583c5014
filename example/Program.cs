// The start: plays Unity's part for the game's scene.
using UnityEngine;

Host.Reset();
Host.Frame();
