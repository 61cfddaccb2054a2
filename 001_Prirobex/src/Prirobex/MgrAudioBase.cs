/*
 * Base for audio managers that play clips on a fixed number of AudioController channels. Play and
 * Play3D validate, reuse an already-playing looping controller for the same key, or take a channel
 * from GetController. They then load the clip through MgrResource and start the controller with
 * the manager's current Volume and Mute. OnUpdate ticks every controller each frame and destroys
 * those whose Update returns false. RecordVolume and RestoreVolume bracket a temporary volume
 * change, and while a record is active the Volume setter writes to it instead of volume_.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Prirobex {
  /// <summary>
  /// Defaults for 3D playback. parent_ is the object a 3D controller is attached to when the
  /// per-call settings give none.
  /// </summary>
  public class Audio3DSettings {
    public float dopplerLevel_ = 1f;        
    public float minDistance_ = 1f;
    public float maxDistance_ = 500f;
    public float spread_;
    public AudioRolloffMode rolloffMode_;
    public GameObject parent_;
  }

  public class MgrAudioBase<T> : MgrBase<T>, IReturnToStartScene where T : MonoBehaviour {
    protected Audio3DSettings audio3dSettings_ = new Audio3DSettings();

    /// <summary>
    /// Created only when channelNum_ is above zero. Otherwise it stays null, IsValidate fails, and
    /// every Play or Play3D returns null.
    /// </summary>
    protected List<AudioController> audioControllerList_;
    protected RecordVolumeController recordVolume_;

    private float volume_ = 1f;
    public float Volume {
      get { 
        return volume_; 
      }
      set {
        // While a volume record is active, the new value goes to the record and playing
        // controllers get Volume rather than MaxVolume. volume_ itself is left as saved.
        if(recordVolume_ != null) {
          recordVolume_.CurrentVolume = value;
    
          if((audioControllerList_ != null) && (0 < audioControllerList_.Count)) {
            for(int index=0; index < audioControllerList_.Count; ++index) {
              var controller = audioControllerList_[index];
              if((controller == null) || !controller.IsPlaying) {
                continue;
              }              
              controller.Volume = recordVolume_.CurrentVolume;
            }
          }
          return;
        }else {
          volume_ = value;
          if((audioControllerList_ != null) && (0 < audioControllerList_.Count)) {
            for(int index=0; index < audioControllerList_.Count; ++index) {
              var controller = audioControllerList_[index];
              if((controller == null) || !controller.IsPlaying) {
                continue;
              }
              // Only controllers that are playing are updated. A controller started later takes
              // Volume as its MaxVolume at play time.
              controller.MaxVolume = volume_;
            }
          }
        }
      }
    }

    private bool mute_;
    public bool Mute {
      get {
        return mute_;
      }
      set {
        mute_ = value;
        if((audioControllerList_ != null) && (0 < audioControllerList_.Count)) {
          for(int index=0; index < audioControllerList_.Count; ++index) {
            var controller = audioControllerList_[index];
            if((controller == null) || !controller.IsPlaying) {
              continue;
            }
            controller.Mute = mute_;
          }
        }
      }
    }

    [SerializeField]
    private int channelNum_;

    private AudioClip LoadAudioClip(int targetId) {
      // The key is turned into a resource path through GetValue.
      return LoadAudioClip(GetValue(targetId));
    }

    private AudioClip LoadAudioClip(string path) {
      if(string.IsNullOrEmpty(path)) {
        Debug.SysLog(string.Format("LoadAudioClip path:{0}, Error!!", path));
        return null;
      }
      var mgr = MgrResource.Instance;
      if(mgr != null) {
        var audioClip = mgr.Load(path, false) as AudioClip;
        if(audioClip == null) {
          Debug.SysLogError(string.Format("LoadAudioClip path:{0}, audioClip = null Error!!", path));
          return null;
        }
        return audioClip;
      }
      return null;
    }

    protected override void OnInitialize() {
      if(0 < channelNum_) {
        this.audioControllerList_ = new List<AudioController>(channelNum_);
      }
    }

    protected override void OnUpdate() {
      if((audioControllerList_ != null) && (0 < audioControllerList_.Count)) {
        // The list is walked backwards so RemoveAt does not shift entries that have not been
        // visited yet.
        for(int index=audioControllerList_.Count-1; 0 <= index; --index) {
          if(this.audioControllerList_[index] == null) {
            continue;
          }
          if(!this.audioControllerList_[index].Update(Time.deltaTime)) {
            this.audioControllerList_[index].Destroy();
            this.audioControllerList_.RemoveAt(index);
          }
        }
      }
    }

    protected override void OnFinalize() {
      StopAll();
    }

    protected AudioController GetController(int key = -1, GameObject parent = null) {
      AudioController newController = null;
      // A new controller is created while fewer than channelNum_ exist. Once full, the list is
      // sorted by ascending Priority and the last one, which has the largest Priority value, is
      // stopped and reused.
      if(this.audioControllerList_.Count < channelNum_) {
        newController = new AudioController((parent != null)? parent : this.gameObject);
        this.audioControllerList_.Add(newController);
      }else if(0 < this.channelNum_) {
        this.audioControllerList_.Sort(
          delegate(AudioController a, AudioController b) {
            if((a != null) && (b != null)) { 
              return a.Priority - b.Priority;
            }
            return 0;
          }
        );
        newController = this.audioControllerList_[this.channelNum_-1];
        newController.Stop(0f);
      }
      // The key is reassigned so FindController now finds this controller under the new key.
      newController.Key = key;
      return newController;
    }

    protected bool IsValidate(int key) {
      // Only checks that channels exist and that MgrResource is available.
      if((audioControllerList_ == null) || (MgrResource.Instance == null)) {
        return false;
      }
      return true;
    }

    public void Setup3D(Audio3DSettings settings) {
      audio3dSettings_ = settings;
    }

    public AudioController FindController(int key) {
      return audioControllerList_.Find(
        delegate(AudioController controller) {
          return (controller.Key == key) ? true : false;
        }
      );
    }

    public virtual bool IsPlaying(int key) {
      var controller = FindController(key);
      if(controller == null) {
        return false;
      }
      return controller.IsPlaying;
    }

    public virtual WeakReference Play3D(int key, float fadeinSec = 0f, float fadeoutSec = 0f, Audio3DSettings settings=null) {
      
      if(!IsValidate(key)) {
        return null;
      }
      var controller = FindController(key);
      // A looping sound already playing under this key is not started twice, and a reference to it
      // is returned. Non-looping sounds with the same key take another channel.
      if((controller != null) && controller.IsPlaying && controller.Loop) {
        return new WeakReference(controller);
      }
      // The parent in the per-call settings wins, then the manager's 3D settings parent. A null
      // parent falls back to this gameObject inside GetController.
      var newController = GetController(key, ((settings != null) && (settings.parent_!= null))? settings.parent_ : audio3dSettings_.parent_);
      if(newController != null) {
        var audioClip = LoadAudioClip(key);
        newController.MaxVolume = this.Volume;
        newController.Mute = this.Mute;
        newController.Play3D(
          audioClip:audioClip,
          fadeinSec:fadeinSec,
          fadeoutSec:fadeoutSec,
          defaultSettings:(settings != null)? settings : this.audio3dSettings_        
        );
        return new WeakReference(newController);
      }
      return null;
    }

    public virtual WeakReference Play3D(string path, float fadeinSec = 0f, float fadeoutSec = 0f, Audio3DSettings settings=null) {
      int key = GetKey(path);
      return Play3D(key, fadeinSec, fadeoutSec, settings);
    }

    public virtual WeakReference Play(int key, float fadeinSec = 0f, float fadeoutSec = 0f, GameObject parent=null) {
      if(!IsValidate(key)) {
        return null;
      }
      var controller = FindController(key);
      if((controller != null) && controller.IsPlaying && controller.Loop) {
        return new WeakReference(controller);
      }
      
      var newController = GetController(key, parent);
      if(newController != null) {
        var audioClip = LoadAudioClip(key);
        newController.MaxVolume = this.Volume;
        newController.Mute = this.Mute;
        newController.Play(
          audioClip:audioClip,
          fadeinSec:fadeinSec,
          fadeoutSec:fadeoutSec
        );
        return new WeakReference(newController);
      }
      return null;
    }

    public virtual WeakReference Play(string path, float fadeinSec = 0f, float fadeoutSec = 0f) {
      int key = GetKey(path);
      return Play(key, fadeinSec, fadeoutSec, null);
    }

    public virtual void StopAll(float fadeoutTime = 0f) {
      // Without a fade, all controllers are destroyed and the list is emptied at once. With a
      // fade, they stay in the list until OnUpdate removes each one once its Update returns false.
      if(fadeoutTime < float.Epsilon) {
        int numController = this.audioControllerList_.Count;
        for(int index=(numController-1); 0 <= index; --index) {
          this.audioControllerList_[index].Destroy();
        }
        this.audioControllerList_.RemoveRange(0, numController);
      }else {
        for(int index=audioControllerList_.Count-1; 0 <= index; --index) {
          audioControllerList_[index].Stop(fadeoutTime);
        }
      }
    }

    public virtual void Stop(WeakReference weakRef, float fadeoutTime=0f) {
      // With no reference given, the first non-playing controller is stopped. If none exists, the
      // controller with the lowest Priority is stopped instead, where index 0 is the default when
      // that is the first one.
      if(weakRef == null) {
        if(0 < audioControllerList_.Count) {
          var result = this.audioControllerList_.Find(
            delegate(AudioController match) {
              return (!match.IsPlaying)? true : false;
            }
          );
          if(result == null) {
            int min = -1;
            int index = 0;
            for(int i=0; i < audioControllerList_.Count; ++i) {
              if((min == -1) || (audioControllerList_[i].Priority < min)) {
                min = audioControllerList_[i].Priority;
                index = i;
              }
            }
            if(0 <= index) {
              result = audioControllerList_[index];
            }            
          }
          if(result != null) {
            result.Stop(fadeoutTime);            
          }
        }
        return;
      }
      var controller = weakRef.Target as AudioController;
      if(controller == null) {
        return;
      }
      // A positive fade leaves the controller in the list to fade out, while zero destroys it and
      // removes it at once.
      if(float.Epsilon < fadeoutTime) {
        controller.Stop(fadeoutTime);
        return;
      }
      controller.Destroy();
      audioControllerList_.Remove(controller);
    }

    public void ReturnToStartScene() {
      StopAll();
    }

    public bool IsRecordVolume {
      get {
        return (recordVolume_ != null)? true : false;
      }
    }

    /// <summary>
    /// Saves the current volume_ before any zeroing, so RestoreVolume can bring it back. A record
    /// that already exists is logged and replaced.
    /// </summary>
    public void RecordVolume(bool zeroVolume=false) {
      if(recordVolume_ != null) {
        Debug.SysLogError("recordVolume_ != null");
        recordVolume_ = null;
      }
      recordVolume_ = new RecordVolumeController(this.volume_);
      audioControllerList_.ForEach(
        delegate(AudioController controller) {
          controller.RecordVolume(zeroVolume);
        }
      );
      if(zeroVolume) {
        volume_ = 0f;
      }
    }

    /// <summary>
    /// Controllers are restored even when no record exists. volume_ then takes the recorded value,
    /// which includes any Volume set while recording.
    /// </summary>
    public void RestoreVolume() {
      audioControllerList_.ForEach(
        delegate(AudioController controller) {
          controller.RestoreVolume();
        }
      );
      if(recordVolume_ == null) {
        Debug.SysLogError("recordVolume_ == null");
        return;
      }
      var recordVolume = recordVolume_.CurrentVolume;
      recordVolume_ = null;
      volume_ = recordVolume;
    }
  }
}
