/*
 * Unity component that only holds four inspector-filled lists of scene objects, audio clips and
 * sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class BranchManager : MonoBehaviour
{
    public List<GameObject> Scenes;

    public List<AudioClip> dubClips;

    public List<Sprite> noteIntroduction;

    public List<Sprite> npcBk;
}
