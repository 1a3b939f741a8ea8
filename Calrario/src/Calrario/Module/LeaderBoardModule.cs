/*
 * Loads the leaderboard once on Init and shows one of three rankings, with the top three in Podium
 * and the rest in the list binding. SetTab ignores a repeat of the current tab unless forced. It
 * reports an error while the data is missing, which includes the time before the fetch completes.
 * A real tab change is reported to analytics only when the screen was opened with a source
 * argument.
 */
using System;
using System.Linq;
using Velleza;
using Calrario.Model;

namespace Calrario.Module
{
	public class LeaderBoardModule : ListModule
	{
		public Binding Podium = new Binding();
		public Binding ActiveTab = new Binding(0);

		/// <summary>
		/// Tab values are 0 for General, 1 for Daily and 2 for Xp. Any other value still updates
		/// Tab and ActiveTab but leaves the lists untouched.
		/// </summary>
		public enum TabTypes
		{
			General = 0,
			Daily = 1,
			Xp = 2
		}

		public Action<Sprite2D> OnLoading;
		public Action<Sprite2D> OnLoaded;
		public Action<Sprite2D> OnError;
		public Action<Sprite2D> OnTabChange;
		
		private LeaderBoardModel LeaderBoardModel;
		
		public int Tab
		{
			get;
			set;
		}
		public int OldTab;

		public string OpenSource;
		public override void Init()
		{
			SetupListBinding();

			FetchLeadersList();

			if(Script.ArgCount() > 0)
			{
				LeaderBoardOpenType openType = (LeaderBoardOpenType)Script.Arg(0).ToInt();
				OpenSource = openType.ToString();
			}
		}

		public void SetTab(int tab, bool update = false)
		{
			if (tab == Tab && !update)
			{
				return;
			}

			if(LeaderBoardModel == null || LeaderBoardModel.Daily == null || LeaderBoardModel.General == null || LeaderBoardModel.Xp == null)
			{
				OnError?.Invoke(this);
				return;
            }
			
			// This is computed before Tab is overwritten. The forced SetTab after loading passes
			// the current tab, so it sends no analytics event.
			bool isTabChanged = tab != Tab;
			Tab = tab;
			ActiveTab.Value = tab;
			switch (Tab)
			{
				case (int)TabTypes.General:
					if(LeaderBoardModel.General != null)
					{
						if(ListBinding!=null)
						{
							// With fewer than four entries the list is empty and the podium holds
							// what there is.
							ListBinding.Value = LeaderBoardModel.General.Skip(3).ToList();
						}
						Podium.Value = LeaderBoardModel.General.Take(3).ToList();
					}
					break;
				case (int)TabTypes.Daily:
					if(LeaderBoardModel.Daily != null)
					{
						if(ListBinding!=null)
						{
							ListBinding.Value = LeaderBoardModel.Daily.Skip(3).ToList();
						}
						Podium.Value = LeaderBoardModel.Daily.Take(3).ToList();
					}
					break;
				case (int)TabTypes.Xp:
					if(LeaderBoardModel.Xp != null)
					{
						if(ListBinding!=null)
						{
							ListBinding.Value = LeaderBoardModel.Xp.Skip(3).ToList();
						}
						Podium.Value = LeaderBoardModel.Xp.Take(3).ToList();
					}
					break;
			}
			if(isTabChanged)
			{
				SendTabEvent();
				OnTabChange?.Invoke(this);
            }
			OldTab = tab;
		}

		public void SendTabEvent()
		{
			if(!string.IsNullOrEmpty(OpenSource))
			{
				TabTypes tabType = (TabTypes)Tab;
				Analytics.Singleton.TrackLeaderBoardClick(OpenSource, tabType.ToString());
			}
        }

		private async void FetchLeadersList()
		{
			OnLoading?.Invoke(this);
			LeaderBoardModel = await LeaderBoardModel.Refresh();
			// An empty General ranking counts as an error, while empty Daily or Xp rankings are
			// accepted.
			if ((LeaderBoardModel == null || LeaderBoardModel.Daily == null || LeaderBoardModel.General == null || LeaderBoardModel.Xp == null || LeaderBoardModel.General.Count == 0))
			{
				OnError?.Invoke(this);
				return;
			}
			OnLoaded?.Invoke(this);
			SetTab(Tab, true);
		}
	}
}
