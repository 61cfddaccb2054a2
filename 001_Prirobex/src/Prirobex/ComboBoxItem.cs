/*
 * Holds the caption, sprite and disabled flag of one combo box entry, serialized by Unity, plus a
 * select callback. The constructors fill any subset of these fields without raising an event. Each
 * property setter stores the value and then invokes OnUpdate if it is set, so code in the assembly
 * can react to edits. OnSelect is only stored here; nothing in this class invokes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Prirobex {
	[Serializable]
	public class ComboBoxItem
	{
        [SerializeField]
        private string _caption;

        [SerializeField]
        private Sprite _image;

        [SerializeField]
        private bool _isDisabled;

        public Action OnSelect;
        /// <summary>
        /// Because it is internal, only code in the same assembly can subscribe to edits of this
        /// item.
        /// </summary>
        internal Action OnUpdate;

        /// <summary>
        /// Any field a constructor does not set keeps its default: a null caption or image, and
        /// IsDisabled false.
        /// </summary>
        public ComboBoxItem(string caption)
        {
            _caption = caption;
        }

        public ComboBoxItem(Sprite image)
        {
            _image = image;
        }

        public ComboBoxItem(string caption, bool disabled)
        {
            _caption = caption;
            _isDisabled = disabled;
        }

        public ComboBoxItem(Sprite image, bool disabled)
        {
            _image = image;
            _isDisabled = disabled;
        }

        public ComboBoxItem(string caption, Sprite image, bool disabled)
        {
            _caption = caption;
            _image = image;
            _isDisabled = disabled;
        }

        public ComboBoxItem(string caption, Sprite image, bool disabled, Action onSelect)
        {
            _caption = caption;
            _image = image;
            _isDisabled = disabled;
            OnSelect = onSelect;
        }

        public ComboBoxItem(string caption, Sprite image, Action onSelect)
        {
            _caption = caption;
            _image = image;
            OnSelect = onSelect;
        }

        public ComboBoxItem(string caption, Action onSelect)
        {
            _caption = caption;
            OnSelect = onSelect;
        }

        public ComboBoxItem(Sprite image, Action onSelect)
        {
            _image = image;
            OnSelect = onSelect;
        }

        /// <summary>
        /// 选项文本
        /// </summary>
        public string Caption
        {
            // OnUpdate runs on every assignment, even when the new value equals the old one.
            set
            {
                _caption = value;

                if(OnUpdate != null)
                OnUpdate();
            }
            get { return _caption; }
        }

        /// <summary>
        /// 选项图标
        /// </summary>
        public Sprite Image
        {
            set
            {
                _image = value;

                if (OnUpdate != null)
                OnUpdate();
            }
            get { return _image; }
        }

        /// <summary>
        /// 禁用
        /// </summary>
        public bool IsDisabled
        {
            set
            {
                _isDisabled = value;

                if (OnUpdate != null)
                OnUpdate();
            }
            get { return _isDisabled; }
        }
    }
}
