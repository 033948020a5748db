/*
 * Draws a tooltip, reports its size, and supplies a sort order and tint color.
 */
using UnityEngine;

public interface ITooltipped
{
	void		Tooltip();
	Vector2		TooltipSize();
	int			Order		{ get; }
	Color		TipColor	{ get; }
}
