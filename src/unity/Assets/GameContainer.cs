/*
 * Spreads each visibility change to every GameElement child that GetObjects returns.
 */
using UnityEngine;

public class GameContainer : GameElement
{
	public override bool visible
	{
		get {
			return base.visible;
		}
		set {
			base.visible = value;
			foreach(var child in this.GetObjects<GameElement>(true)) {			
				child.visible = value;
			}
		}
	}
}
