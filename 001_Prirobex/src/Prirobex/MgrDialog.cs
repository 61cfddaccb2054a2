/*
 * Queues dialog requests and opens at most one dialog per type at a time. Show appends a
 * RequestToken. On each FixedUpdate, the network, system and common slots are checked in that
 * order. When a slot is empty or its dialog has finished closing, the oldest queued request of
 * that type is taken, and the controller registered in the base registry under the enum's name is
 * opened with it. A request whose controller is not registered stays queued and is tried again on
 * the next step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Prirobex {
    //==========================================
    // 構造体
    //==========================================
    [Serializable]
    public struct DialogInformation : ICloneable {
        public string title_;
        public string description_;
        /// <summary>
        /// The != operator compares this array by reference, so two infos holding equal but
        /// separate arrays are not equal.
        /// </summary>
        public string[] buttonTexts_;

        public DialogInformation( string title, string description, string[] buttonTexts ) {
            this.title_ = title;
            this.description_ = description;
            this.buttonTexts_ = buttonTexts;
        }

        public override bool Equals( object obj ) {
            return base.Equals( obj );
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public override string ToString() {
            return string.Format( "[DialogInformation]" );
        }

        public static bool operator ==( DialogInformation infoA, DialogInformation infoB ) {
            return !( infoA != infoB );
        }

        public static bool operator !=( DialogInformation infoA, DialogInformation infoB ) {
            // The static String.Equals treats two nulls as equal and a null against an empty
            // string as not equal.
            if ( false == String.Equals( infoA.title_, infoB.title_ ) ||
                false == String.Equals( infoA.description_, infoB.description_ ) ||
                false == object.Equals( infoA.buttonTexts_, infoB.buttonTexts_ ) ) {
                return true;
            }

            return false;
        }

        public object Clone() {
            // MemberwiseClone is a shallow copy, so the clone shares the buttonTexts_ array.
            return MemberwiseClone();
        }
    }

    //=========================================
    // クラス定義
    //=========================================
    public class MgrDialog : MgrBase<MgrDialog> {
        //==========================================
        // 構造体
        //==========================================
        private struct RequestToken {
            public DialogType type_;
            public UnityAction<string> action_;
            public DialogInformation info_;

            public RequestToken( DialogType type, UnityAction<string> action, DialogInformation info ) {
                this.info_ = (DialogInformation)info.Clone();
                this.type_ = type;
                this.action_ = action;
            }

            //有効な情報かどうか
            public bool IsValidate() {
                // List.Find returns default(RequestToken) when nothing matches, so this separates
                // a real hit from a miss. A stored token never equals the default, because Show
                // replaces the default info with empty strings, and an empty string is not equal
                // to the default's null title.
                return this == default( RequestToken ) ? false : true;
            }

            public override bool Equals( object obj ) {
                return base.Equals( obj );
            }

            public override int GetHashCode() {
                return base.GetHashCode();
            }

            public override string ToString() {
                return string.Format( "[RequestToken]" );
            }

            public static bool operator ==( RequestToken tokenA, RequestToken tokenB ) {
                // Delegates compare equal when they have the same target and method.
                return (tokenA.type_ == tokenB.type_) &&
                (tokenA.action_ == tokenB.action_) &&
                (tokenA.info_ == tokenB.info_);
            }

            public static bool operator !=( RequestToken tokenA, RequestToken tokenB ) {
                return (tokenA.type_ != tokenB.type_) ||
                (tokenA.action_ != tokenB.action_) ||
                (tokenA.info_ != tokenB.info_);
            }
        };

        //==========================================
        // 変数宣言
        //==========================================
        private CommonDialogController commonDialog_;
        private SystemDialogController systemDialog_;
        private NetworkDialogController networkDialog_;
        private List<DialogControllerBase> registList_ = new List<DialogControllerBase>();
        private List<RequestToken> requestList_ = new List<RequestToken>();

        //==========================================
        // Getter / Setter
        //==========================================
        public static MgrDialog Instance {
            get {
                if ( instance_ == null ) {
                    instance_ = CreateManagerInstance( "MgrDialog" );
                }
                return instance_;
            }
        }

        public CommonDialogController CommonDialog {
            get { return commonDialog_; }
        }

        public SystemDialogController SystemDialog {
            get { return systemDialog_; }
        }

        public NetworkDialogController NetworkDialog {
            get { return networkDialog_; }
        }

        private DialogControllerBase UpdateDialog( DialogControllerBase dialog, DialogType dialogType ) {
            // A dialog that has finished closing frees its slot during this same step.
            if ( dialog != null && dialog.IsCloseComplete ) {
                dialog = null;
            }
            if ( dialog != null ) {
                return dialog;
            }

            // Find returns the first match in insertion order, so requests of each type open first
            // in, first out.
            RequestToken token = requestList_.Find( ( RequestToken request ) => {
                return (request.type_ == dialogType);
            } );
            // リクエストがなければダイアログは重複しないので次へ
            if ( false == token.IsValidate() ) {
                return dialog;
            }

            // If no controller is registered, dialog stays null, the request remains queued, and
            // the slot stays empty.
            dialog = Find( dialogType );
            if ( dialog != null ) {
                dialog.Open( token.info_, token.action_ );
                // Remove uses the field-by-field ValueType equality, so it removes the first equal
                // token, which is the one just found.
                requestList_.Remove( token );
            }
            return dialog;
        }

        protected DialogControllerBase Find( Enum dialogType ) {
            // Controllers must be registered under the DialogType member's name. Regist stores
            // enumType.ToString(), so registering a controller with its DialogType value satisfies
            // this.
            var key = registerDict_.NameToInt( dialogType.ToString() );

            if ( registerDict_.IsValidate( key ) ) {
                return (registerDict_.GetValue( key ) as DialogControllerBase);
            }

            return null;
        }

        public void Add( DialogControllerBase controller ) {
            registList_.Add( controller );
            // With worldPositionStays set to false, the controller keeps its local layout under
            // the UI canvas. Find does not read registList_.
            controller.transform.SetParent( MgrUI.Instance.Canvas_.transform, false );
        }

        public void Remove( DialogControllerBase controller ) {
            registList_.Remove( controller );
        }

        /// <summary>
        /// The return value only reports whether this type was already queued. The request is added
        /// either way. For example, two Show(SYSTEM) calls before a FixedUpdate return true and
        /// then false, and both dialogs open one after the other.
        /// </summary>
        public bool Show( DialogType dialogType, DialogInformation info = default( DialogInformation ), UnityAction<string> action = null ) {
            bool duplicate = requestList_.Exists( ( request ) => {
                return request.type_ == dialogType;
            } );

            if ( info == default( DialogInformation ) ) {
                info = new DialogInformation( String.Empty, String.Empty, null );
            }
            requestList_.Add( new RequestToken( dialogType, action, info ) );

            return (duplicate) ? false : true;
        }

        public void Hide( DialogType dialogType ) {
            DialogControllerBase dialog = Find( dialogType );

            if ( null != dialog ) {
                // Queued requests of this type are kept, so a pending one opens once this close
                // completes.
                dialog.Close();
            }
        }


        //Update呼ぶとわかりづらいので
        //=========================================
        // FixedUpdateの定義
        //=========================================
        protected void FixedUpdate() {
            networkDialog_ = UpdateDialog( networkDialog_, DialogType.NETWORK ) as NetworkDialogController;
            systemDialog_ = UpdateDialog( systemDialog_, DialogType.SYSTEM ) as SystemDialogController;
            commonDialog_ = UpdateDialog( commonDialog_, DialogType.COMMON ) as CommonDialogController;
        }
    }
}
