/*
 * Song page type that derives from CSingleton over itself and declares no members of its own.
 */
using UnityEngine;
public class CShop_PageSong : CSingleton<CShop_PageSong> {
}
