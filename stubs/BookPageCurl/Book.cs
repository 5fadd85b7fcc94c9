// Stand-in for the Book component of the "Book Page Curl" asset (a page-flipping book made of sprites), as the
// game's copy has it (bookPages a List<Sprite>): not the asset's code, written from the game's calls. The game
// fills bookPages (Canvas_Main.AddNote) and reads the pages and currentPage (AdvertisingManager's note hints);
// the page-curl drawing and dragging are the asset's own and are not called by the game.
using System.Collections.Generic;
using UnityEngine;

public class Book : MonoBehaviour
{
    public List<Sprite> bookPages = new List<Sprite>();
    //index of the page shown on the right (the left one is currentPage - 1)
    public int currentPage = 0;
}
