/*
 * Base behaviour for dialogs that open and close through legacy Animation clips and report each
 * phase through events and virtual hooks. Awake subscribes to the input manager's back
 * notification and the scene manager's start callback and runs Initialize, and OnDestroy
 * unsubscribes. Open and Close flip isOpened at once and switch between the PlayOpenAnimation and
 * PlayCloseAnimation coroutines, so a call made mid-animation reverses it. A ScreenEffectMgr wall
 * is created on Open and cleared when the open animation ends, on Close, or on scene change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ui {
//====================================================================================================
// シーンに配置した場合にシーン遷移時に消えるウィンドウたち
//====================================================================================================
// 汎用ダイアログ
public class WindowBase : INSMonoBehaviour
{
  protected bool      isInitialized = false;
  private bool        is_opened = false;
  protected bool      isBackButtonAutoClose = true;

  // ウィンドウが開いた時に呼ばれます。
  public event Action preOpenCallback;

  // ウィンドウが開いた後に呼ばれます。
  public event Action postOpenCallback;

  // ウィンドウが閉じられる前に呼ばれます。
  public event Action preCloseCallback;

  // ウィンドウが閉じた後に呼ばれます。
  public event Action postCloseCallback;

  //ウィンドウ表示中に戻るキー等でウィンドウを閉じた際に呼ばれます
  public event Action backKeyCallback;

  // コンポーネントが破棄される時に呼ばれます。
  public event Action destoroyCallback;

  /// ウィンドウが開かれているかどうか
  public virtual bool isOpened{ get { return is_opened; } private set { is_opened = value; } }
  // Other names callers read the same state under.
  public bool isOpen{ get { return isOpened; } }
  public bool IsOpen{ get { return isOpened; } }
  public bool IsOpened{ get { return isOpened; } }
  public bool IsInitialized{ get { return isInitialized; } }

  public bool is_open{ get { return isOpened; } }

  // アニメーション名取得
  public virtual string InAnimationName(){ return "Cmn_Pop_In_00"; }
  public virtual string OutAnimationName(){ return "Cmn_Pop_Out_00"; }


#region MONOBEHAVIOUR METHOD
  void Start()
  {}

  void Update()
  {}

  protected virtual void Awake()
  {
    //戻るボタン通知先としウィンドウをセット
    TSingleton<InputMgr>.I.m_notify_popup_back += OnNotifyBack;
    TSingleton<scene.SimpleSceneMgr>.Instance.rendition_s_start_callback += OnSceneChange;

    Initialize();
  }

  protected override void OnDestroy()
  {
    TSingleton<InputMgr>.I.m_notify_popup_back -= OnNotifyBack;
    TSingleton<scene.SimpleSceneMgr>.Instance.rendition_s_start_callback -= OnSceneChange;

    DoDestroy();

    if(destoroyCallback != null)  destoroyCallback();

    base.OnDestroy();
  }
#endregion


  // 外部から呼ぶ場合は初期化等を含まないDoInitialize()ではなくこちらを呼ぶ
  public bool Initialize()
  {
    // Returns true at once after a success. If DoInitialize fails, isInitialized stays false so
    // the next call retries.
    if(isInitialized)   return true;

    isOpened = false;

    bool ret = DoInitialize();
    if(!ret)  return false;

    isInitialized = true;

    return ret;
  }

  protected virtual bool DoInitialize(){ return true; }
  // Destroyが呼ばれた時に行う処理を記述します。
  protected virtual void DoDestroy(){}

  // ウィンドウを開く。
  public void Open()
  {
    if(isOpened)  return;

    OnPreOpen();

    isOpened = true;

    // 透明パネルを作成
    ScreenEffectMgr.I.createWall();

    gameObject.SetActive(true);

    // 閉じるアニメーション中に呼び出された場合はpostCloseCallbackを呼んでから表示処理
    if(gameObject.GetComponent<Animation>().IsPlaying(OutAnimationName()) && postCloseCallback != null)
      postCloseCallback();

    // Coroutines are started and stopped by name, as StopCoroutine(string) requires, and an
    // interrupted close never reaches SetActive(false) or OnClosed. Open and Close call
    // GetComponent<Animation>() unchecked, so the object is expected to carry an Animation
    // component.
    StopCoroutine("PlayCloseAnimation");
    StartCoroutine("PlayOpenAnimation");
  }

  // ウィンドウを閉じる。
  public void Close()
  {
    if(!isOpened)  return;

    OnPreClose();

    isOpened = false;

    // 開くアニメーション中に呼び出された場合はpostOpenCallbackを呼んでから閉じる処理
    if(gameObject.GetComponent<Animation>().IsPlaying(InAnimationName()) && postOpenCallback != null)
      postOpenCallback();

    // 透明パネルを破棄
    ScreenEffectMgr.I.clearCreateWall();

    // The wall is cleared here because stopping PlayOpenAnimation skips its own clearCreateWall.
    StopCoroutine("PlayOpenAnimation");
    StartCoroutine("PlayCloseAnimation");
  }


  // 開く前に行う処理を記述します。
  protected virtual void OnPreOpen(){}

  // 開いた後に行う処理を記述します。
  protected virtual void OnOpened(){}

  // 閉じる前に行う処理を記述します。
  protected virtual void OnPreClose(){}

  // 閉じた後に行う処理を記述します。
  protected virtual void OnClosed(){}

  // ウィンドウを開くコルーチン。
  IEnumerator PlayOpenAnimation()
  {
    if(preOpenCallback != null)
      preOpenCallback();

    if(!string.IsNullOrEmpty(InAnimationName())) {
      gameObject.GetComponent<Animation>().Play(InAnimationName());
      // Waits one frame before polling isPlaying, then resumes once the clip stops. An override
      // that returns an empty name skips straight to the callbacks.
      yield return null;
      while(gameObject.GetComponent<Animation>().isPlaying) { yield return null; }
    }

    // アニメ終了に伴い破棄
    ScreenEffectMgr.I.clearCreateWall();

    if(postOpenCallback != null)
      postOpenCallback();

    OnOpened();
  }
  // ウィンドウを閉じるコルーチン。
  IEnumerator PlayCloseAnimation()
  {
    if(preCloseCallback != null)
      preCloseCallback();

    if(!string.IsNullOrEmpty(OutAnimationName())) {
      gameObject.GetComponent<Animation>().Play(OutAnimationName());
      yield return null;
      while(gameObject.GetComponent<Animation>().isPlaying) { yield return null; }
    }

    // Deactivating here is what WindowMgr's updatepopup treats as the window being finished.
    gameObject.SetActive(false);

    if(postCloseCallback != null)
      postCloseCallback();

    OnClosed();
  }

  // 戻るボタンを押したときに通知受け取る
  protected virtual bool OnNotifyBack()
  {
    // Returns false while closed and true after handling. The order is DoNotifyBack, then
    // backKeyCallback, then Close unless auto-close was turned off.
    if(!isOpened)  return false;

    DoNotifyBack();

    if(backKeyCallback != null)  backKeyCallback();

    if(isBackButtonAutoClose) Close();

    return true;
  }

  protected virtual void DoNotifyBack(){}

  //シーン遷移時受取
  protected void OnSceneChange()
  {
    // Destroy is deferred to the end of the frame, so OnDestroy and its callbacks run later; the
    // wall is cleared too in case an open animation was still running.
    Destroy(gameObject);
    ScreenEffectMgr.I.clearCreateWall();
  }

  //ウィンドウを開いた時にクローズに変更しない用（希望がくるまでは一時用です）
  public void NotifyBackCloseFlgChange(bool isRegular)
  {
    // Passing false leaves the window open on back, while DoNotifyBack and backKeyCallback still
    // run.
    isBackButtonAutoClose = isRegular;
  }
}
}
