/*
 * Process-wide stack of callbacks: GoToLast runs the most recently added action and then pops it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Midavel
{
	public class ApplicationHistoryManager
	{
		public List<Action> actionsList;
		
		static ApplicationHistoryManager instance;
		
		public ApplicationHistoryManager()
		{
			actionsList = new List<Action>();	
		}
		
		public static ApplicationHistoryManager Instance
		{
			get 
			{
				if(instance == null)
				{
					instance = new ApplicationHistoryManager();
				}
				return instance;
			}
		}
		
		public void Clear()
		{
			actionsList.Clear();
		}
		
		public void Add(Action action)
		{
			actionsList.Add(action);
		}
		
		public void Remove(Action action)
		{
			actionsList.Remove(action);
		}
		
		/// <summary>
		/// Returns false on an empty list. The index is taken before the call, so if the action
		/// adds another one, the original is still the one removed. If the action throws, it stays
		/// in the list.
		/// </summary>
		public bool GoToLast ()
		{
			if(actionsList.Count==0) return false;
		
			int index = actionsList.Count-1;
			
			Action action = actionsList[index];
			action();
			
			actionsList.RemoveAt(index);
			return true;
		}
		
		public bool IsEmpty
		{
			get 
			{
				return (actionsList.Count==0);
			}
		}
	}
}
