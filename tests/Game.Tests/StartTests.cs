// Tests of the start chain as the start joins it: Logo, Downloader, Op, Title and MainMenu's
// first sub-screen, through StartWorld (the scenes of Scenes.Register, the server stand-in in this
// process, frames stepped with Host.Step, touches given as Program.Touch gives them).
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

public class StartTests : StartWorld
{
	// ---- Logo and Downloader -------------------------------------------------------------------

	[Fact]
	public void LogoReachesDownloaderOnceTheCopyAndTheFadeInAreDone()
	{
		Application.LoadLevel("Logo");
		StepUntil(() => Application.loadedLevelName == "Downloader", 600);
		Assert.True(File.Exists(Path.Combine(dataPath, DatabaseManager.DB_FILE)));
		Assert.True(Time.time > 2f, "the switch waits for the fade-in and one more second");
	}

	[Fact]
	public void DownloaderRunsTheServedSqlAndRecordsItsBundles()
	{
		Application.LoadLevel("Logo");
		StepUntil(() => Application.loadedLevelName == "Op", 1200);
		for (int id = 175; id <= 178; id++) {
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM m_units WHERE id = " + id));
		}
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM m_help_smalls WHERE id = 1000"));
		Assert.True(Count("SELECT COUNT(*) FROM t_member_downloads") > 0);
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_member_downloads WHERE version IS NULL OR version = ''"));
	}

	[Fact]
	public void DownloaderSkipsABundleAlreadyRecordedAtTheSameVersion()
	{
		Application.LoadLevel("Logo");
		StepUntil(() => Application.loadedLevelName == "Op", 1200);
		long recorded = Count("SELECT COUNT(*) FROM t_member_downloads");
		Execute("DELETE FROM m_units");

		// The next start: the same list, the same versions, nothing fetched again.
		Restart();
		Application.LoadLevel("Logo");
		StepUntil(() => Application.loadedLevelName == "Op", 1200);
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM m_units"));
		Assert.Equal(recorded, Count("SELECT COUNT(*) FROM t_member_downloads"));
	}

	[Fact]
	public void DownloaderShowsItsErrorPopupWhenTheListCannotBeHad()
	{
		Application.LoadLevel("Logo");
		StepUntil(() => Application.loadedLevelName == "Downloader", 600);
		ServerStandIn.GameServer.Stop();
		Host.Step(30);
		Assert.NotNull(GameObject.Find("UI Root/Popup"));
		Assert.Equal("Downloader", Application.loadedLevelName);
	}

	[Fact]
	public void DownloaderRunsNoBundleWhoseBytesAreNotTheListsCrc()
	{
		// A CDN still serving the last copy of the sql bundle that the list names anew: its bytes
		// are not the CRC-32 that the list gives, so its SQL is not run and the error popup shows.
		string port = TestPlaces.FreePort().ToString();
		using (HttpListener cdn = new HttpListener()) {
			cdn.Prefixes.Add("http://127.0.0.1:" + port + "/");
			cdn.Start();
			Task.Run(() => {
				while (cdn.IsListening) {
					HttpListenerContext context = cdn.GetContext();
					string reply = context.Request.Url.AbsolutePath.EndsWith(".unity3d")
						? "CREATE TABLE last_copy (id INTEGER);"
						: "{\"download_files\":[{\"file_name\":\"/Sql/exec.unity3d\", \"type\":\"sql\", \"version\":\"2\", \"crc32\":\"333392944\"}]}";
					byte[] bytes = Encoding.UTF8.GetBytes(reply);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			});
			Host.GameServer = "127.0.0.1:" + port;
			Application.LoadLevel("Logo");
			StepUntil(() => GameObject.Find("UI Root/Popup") != null, 1200);
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM sqlite_master WHERE name = 'last_copy'"));
			Assert.Equal("Downloader", Application.loadedLevelName);
		}
	}

	// ---- Op ------------------------------------------------------------------------------------

	[Fact]
	public void TermsYesMakesTheMember()
	{
		ToTheTerms();
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_members"));
		Tap("UI Root/HelpDetailPopupPanel/ButtonYes");
		Host.Step(10);
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM t_members"));
		Assert.NotNull(GameObject.Find("UI Root/TopAnchor"));
	}

	[Fact]
	public void ARefusedNameKeepsTheNameStep()
	{
		ToTheTerms();
		Tap("UI Root/HelpDetailPopupPanel/ButtonYes");
		Tap("UI Root/TopAnchor/ButtonStart");
		GiveName(RefusedName);
		Assert.NotNull(GameObject.Find("UI Root/InputName/ChangeNameError"));
		Assert.Null(GameObject.Find("UI Root/SelectLeaderUnit"));
		Tap("UI Root/InputName/ChangeNameError/ButtonOK");
		Assert.NotNull(GameObject.Find("UI Root/InputName/InfoNameChangePopup"));
	}

	[Fact]
	public void ThePickedLeaderIsTheUnitThePlayerThenHolds()
	{
		NewPlayerThroughOp(2);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The leader of the first party, with the starter units.
		Assert.Equal(177L, Count("SELECT U.m_unit_id FROM t_member_units U, t_member_deck_seconds D WHERE D.id = 1 AND U.id = D.t_unit_id_1"));
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM t_member_units WHERE m_unit_id BETWEEN 175 AND 178"));
	}

	// ---- Title ---------------------------------------------------------------------------------

	[Fact]
	public void TitleTapGoesToTheMainMenu()
	{
		ReturningPlayerAtTitle();
		Tap("UI Root/Wall");
		StepUntil(() => Application.loadedLevelName == "MainMenu", 300);
	}

	[Fact]
	public void TitleTapOffersToResumeASavedBattle()
	{
		ReturningPlayerAtTitle();
		Execute("INSERT INTO t_member_resume (flag, type, stid, ptid) VALUES (1, 0, 1, 1)");
		Tap("UI Root/Wall");
		Host.Step(60);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("UI Root/PopupResume"));

		// Past the first tutorial, the saved battle has no record of its start: the battle says it
		// can't begin.
		Execute("INSERT INTO t_tutorials (id, type, step) VALUES (1, 1, 4)");
		Tap("UI Root/PopupResume/ButtonYes");
		StepUntil(() => GameObject.Find("UI Root/PanelPopup/PopupMessage") != null, 600);
		Assert.Equal("CODE:S801", GameObject.Find("UI Root/PanelPopup/PopupMessage/LabelMessage").GetComponent<UILabel>().text);
	}

	// ---- MainMenu ------------------------------------------------------------------------------

	[Fact]
	public void MainMenuOpensTheFirstSubScreenThatTheTutorialRowsSay()
	{
		// A new member has no tutorial row: DungeonSelect, where the first tutorial starts.
		NewPlayerThroughOp(0);
		SubScreenOpened("DungeonSelect");

		// Step 1 (the tutorial's battle) opens DungeonSelect too, which goes on into the battle
		// (DungeonSelectTests).
		foreach (int step in new int[] { 2, 4 }) {
			Execute("INSERT OR REPLACE INTO t_tutorials (id, type, step) VALUES (1, 1, " + step + ")");
			SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
			StepUntil(() => Application.loadedLevelName == "MainMenu" && SceneLoader.instance.mNowSceneName != null, 300);
			SubScreenOpened("HomeMenu");
		}
	}

	[Fact]
	public void HomeMenuShowsTheMypageAnswerAndPlaysTheOutro()
	{
		NewPlayerThroughOp(0);
		SubScreenOpened("DungeonSelect");
		Execute("INSERT OR REPLACE INTO t_tutorials (id, type, step) VALUES (1, 1, 4)");
		Execute("UPDATE t_members SET present_count = 0, last_login_date = '0'");
		SceneLoader.instance.SendMessage("SwitchScene", "MainMenu");
		StepUntil(() => Application.loadedLevelName == "MainMenu" && SceneLoader.instance.mNowSceneName == "HomeMenu", 300);

		// Once mypage/index has answered and the switch is over, the loading card goes out.
		StepUntil(() => GameObject.Find("/SceneLoader/Loadhing_outro") != null, 300);
		Assert.Matches("^[0-9]+位$", Text("Records/MaxCombo/Label_MaxCombo_Ranking"));
		Assert.Equal("0", Text("Records/MaxCombo/Label_MaxCombo"));
		// The answer's member row: the server's welcome present and its last login.
		Assert.Equal(1L, Count("SELECT present_count FROM t_members"));
		Assert.NotEqual(0L, Count("SELECT last_login_date FROM t_members"));
		Assert.Equal("1", Text("Bottom/PresentCount/LabelPresentCount"));
		Assert.NotNull(GameObject.Find("/HomeMenu/Contents/Fukidashi/LabelNaviSerif"));
		StepUntil(() => GameObject.Find("/SceneLoader/Loadhing_outro") == null, 60);
		Assert.Null(GameObject.Find("/HomeMenu/Contents/Banner/ScrollView/not_delete"));
	}

	static string Text(string path)
	{
		return GameObject.Find("/HomeMenu/Contents/" + path).GetComponent<UILabel>().text;
	}
}
