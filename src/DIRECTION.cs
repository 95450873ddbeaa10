/*
 * Six direction values: left, right and the four diagonal corners.
 */
using UnityEngine;

public enum DIRECTION{
	LEFT,RIGHT,TOPRIGHT,TOPLEFT,BOTTOMRIGHT,BOTTOMLEFT
};
