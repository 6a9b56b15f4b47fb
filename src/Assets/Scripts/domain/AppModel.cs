/*
 * Holds the current player and level, each created fresh when the model is built.
 */
using UnityEngine;

namespace timetrap.domain
{
	public class AppModel
	{
        public NortevikPlayer CurrentPlayer;
        public Level CurrentLevel;
        
        public AppModel()
		{
            CurrentPlayer = new NortevikPlayer();
            CurrentLevel = new Level();
		}
	}
}
