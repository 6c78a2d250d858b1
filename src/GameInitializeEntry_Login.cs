using Valvador.Http;

/// <summary>
/// Logs in with the account number kept on the device (empty for a new player) and keeps the user;
/// ApiRequestHandler re-keys the session header from the LoginResult. Only a transport failure is
/// retried; a refusal the server answered is left to ApiErrorHandler's popup.
/// </summary>
public class GameInitializeEntry_Login : GameInitializeEntryBase
{
    public GameInitializeEntry_Login() : base()
    {
        this.title = LocalizationDB.Dynamic("로그인 중입니다.");
    }

    public override void Start()
    {
        ApiRequestHandler.InitSessionHeader();
        Login();
    }

    private void Login()
    {
        var req = UserApi.login(GlobalData.GetEncryptedUserNum());
        RequestDelegate.request<UserApi.LoginResult>(req, (err, res) =>
        {
            if (err != null)
            {
                if (req.ResultState.IsOK() == true)
                {
                    return;
                }

                progress.SetSubTitle(LocalizationDB.Dynamic("재시도중, 네트워크 연결을 확인해주세요."));
                DelayCall(Login);
                return;
            }

            GlobalData.SaveEncryptedUserNum(res.encryptedUserNum);
            LobbyResult.SetUser(res.user);
            Done();
        });
    }
}
