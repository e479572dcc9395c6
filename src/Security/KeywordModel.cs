/*
 * Holds the keyword form state for the device: support and lock flags, retries left, a result
 * message, and the text of the set (with repeat), change (old and new) and remove fields. It
 * validates through IDataErrorInfo, where the indexer checks one named field per call with
 * CheckInput. Each check writes the shared Error and a per-form valid flag, and may raise a change
 * notice for the partner field so the binding engine checks that field again. ValidationIsActive
 * keeps the set pair from re-checking each other endlessly. Reset clears only the result display
 * and leaves the typed keywords in place.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.Security
{
    public class KeywordModel : Model, IDataErrorInfo
    {
        bool _keywordSupported;
        bool _showError;
        bool _showSuccess;
        string _message;
        bool _isSecured;
        bool _isAuthorized;
        bool _isLocked;
        int _retryLeft;
        string _setKeywordText;
        string _setKeywordTextRepeat;
        bool _setKeywordValid;
        string _changeOldKeyword;
        string _changeNewKeyword;
        bool _changeOldKeywordValid;
        bool _changeNewKeywordValid;
        string _removeKeyword;
        bool _validationIsActive;

        public bool KeywordSupported
        {
            get => _keywordSupported;
            set => SetProperty(ref _keywordSupported, value);
        }

        public bool ShowError
        {
            get => _showError;
            set => SetProperty(ref _showError, value);
        }

        public bool ShowSuccess
        {
            get => _showSuccess;
            set => SetProperty(ref _showSuccess, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public bool IsSecured
        {
            get => _isSecured;
            set => SetProperty(ref _isSecured, value);
        }

        public bool IsAuthorized
        {
            get => _isAuthorized;
            set => SetProperty(ref _isAuthorized, value);
        }

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }

        public int RetryLeft
        {
            get => _retryLeft;
            set => SetProperty(ref _retryLeft, value);
        }

        public string SetKeywordText
        {
            get => _setKeywordText;
            set => SetProperty(ref _setKeywordText, value);
        }

        public string SetKeywordTextRepeat
        {
            get => _setKeywordTextRepeat;
            set => SetProperty(ref _setKeywordTextRepeat, value);
        }

        /// <summary>
        /// True only after the most recent check of either set field found both fields non-empty,
        /// passing CheckInput and equal; only the indexer writes it.
        /// </summary>
        public bool SetKeywordValid
        {
            get => _setKeywordValid;
            set => SetProperty(ref _setKeywordValid, value);
        }

        public string ChangeOldKeyword
        {
            get => _changeOldKeyword;
            set => SetProperty(ref _changeOldKeyword, value);
        }

        public string ChangeNewKeyword
        {
            get => _changeNewKeyword;
            set => SetProperty(ref _changeNewKeyword, value);
        }

        public bool ChangeOldKeywordValid
        {
            get => _changeOldKeywordValid;
            set => SetProperty(ref _changeOldKeywordValid, value);
        }

        public bool ChangeNewKeywordValid
        {
            get => _changeNewKeywordValid;
            set => SetProperty(ref _changeNewKeywordValid, value);
        }

        public string RemoveKeyword
        {
            get => _removeKeyword;
            set => SetProperty(ref _removeKeyword, value);
        }

        /// <summary>
        /// Alternates so that the two set fields re-check each other once and not in a loop. The
        /// first matching check sets it and raises the partner; the partner's matching check finds
        /// it set, clears it and stops.
        /// </summary>
        public bool ValidationIsActive
        {
            get => _validationIsActive;
            set => SetProperty(ref _validationIsActive, value);
        }

        /// <summary>
        /// Returns the error text for the named field, or null for no error. It also writes Error
        /// and the valid flags as side effects, and the change pair reads each other's flags and
        /// text, so results can depend on the order in which fields are checked.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (string.Equals(columnName, nameof(SetKeywordText), StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(SetKeywordText))
                    {
                        Result result = CheckInput(SetKeywordText);
                        if (result.IsFailure)
                        {
                            Error = result.Error;
                            SetKeywordValid = false;
                            return Error;
                        }

                        // While the repeat differs, this field shows no error itself; it asks the
                        // repeat field to re-check, and that field shows the mismatch message.
                        if (!string.Equals(SetKeywordText, SetKeywordTextRepeat))
                        {
                            OnPropertyChanged(nameof(SetKeywordTextRepeat));
                            return null;
                        }

                        if (!string.IsNullOrEmpty(SetKeywordText) && string.Equals(SetKeywordText, SetKeywordTextRepeat, StringComparison.Ordinal))
                        {
                            SetKeywordValid = true;
                            Error = null;
                            // Trace with "abcd" in both fields and the repeat typed last: the
                            // repeat check finds the flag false, sets it and raises
                            // SetKeywordText; this check then finds it true, clears it and
                            // returns, so one edit causes exactly one extra check.
                            if (ValidationIsActive)
                            {
                                ValidationIsActive = false;
                                return null;
                            }

                            ValidationIsActive = true;
                            OnPropertyChanged(nameof(SetKeywordTextRepeat));
                            return null;
                        }
                    }

                    // Reached only for an empty field: no error is shown, but the set form counts
                    // as not valid.
                    SetKeywordValid = false;
                    return null;
                }
                if (string.Equals(columnName, nameof(SetKeywordTextRepeat), StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(SetKeywordTextRepeat))
                    {
                        Result result = CheckInput(SetKeywordTextRepeat);
                        if (result.IsFailure)
                        {
                            Error = result.Error;
                            SetKeywordValid = false;
                            return Error;
                        }

                        // The mismatch is reported on the repeat field, with a translated text and
                        // an English fallback.
                        if (!string.Equals(SetKeywordText, SetKeywordTextRepeat))
                        {
                            Error = LanguageDictionary.Current.Translate("label.keywords_not_match", null, "Entered keywords do not match");
                            SetKeywordValid = false;
                            return Error;
                        }

                        if (!string.IsNullOrEmpty(SetKeywordTextRepeat) && string.Equals(SetKeywordText, SetKeywordTextRepeat, StringComparison.Ordinal))
                        {
                            SetKeywordValid = true;
                            Error = null;

                            if (ValidationIsActive)
                            {
                                ValidationIsActive = false;
                                return null;
                            }

                            ValidationIsActive = true;
                            OnPropertyChanged(nameof(SetKeywordText));
                            return null;
                        }
                    }

                    SetKeywordValid = false;
                    return null;
                }
                // The old keyword counts as valid only when the new keyword is also filled; with
                // old filled and new empty, this field reports the missing new keyword.
                if (string.Equals(columnName, nameof(ChangeOldKeyword), StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(ChangeOldKeyword))
                    {
                        Result result = CheckInput(ChangeOldKeyword);
                        if (result.IsFailure)
                        {
                            Error = result.Error;
                            ChangeOldKeywordValid = false;
                            return Error;
                        }

                        if (string.IsNullOrEmpty(ChangeNewKeyword))
                        {
                            ChangeOldKeywordValid = false;
                            Error = LanguageDictionary.Current.Translate("label.new_keyword_missing", null, "New keyword is missing");
                            return Error;
                        }

                        ChangeOldKeywordValid = true;
                        // Re-validates the new-keyword field so its "old keyword is missing" error
                        // clears when the new keyword was typed first.
                        if (!ChangeNewKeywordValid)
                            OnPropertyChanged(nameof(ChangeNewKeyword));
                        Error = null;
                        return Error;
                    }

                    // An empty old keyword shows no error and leaves Error as it was.
                    ChangeOldKeywordValid = false;
                    return null;
                }
                if (string.Equals(columnName, nameof(ChangeNewKeyword), StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(ChangeNewKeyword))
                    {
                        Result result = CheckInput(ChangeNewKeyword);
                        if (result.IsFailure)
                        {
                            Error = result.Error;
                            ChangeNewKeywordValid = false;
                            return Error;
                        }

                        // This is the mirror of the old-keyword rule: a filled new keyword with an
                        // empty old keyword fails on this field.
                        if (string.IsNullOrEmpty(ChangeOldKeyword))
                        {
                            ChangeNewKeywordValid = false;
                            Error = LanguageDictionary.Current.Translate("label.old_keyword_missing", null, "Old keyword is missing");
                            return Error;
                        }

                        // Re-validates the old-keyword field so its "new keyword is missing" error
                        // clears once a new keyword is typed. The flag is set first, so that check
                        // does not re-validate this field again.
                        ChangeNewKeywordValid = true;
                        OnPropertyChanged(nameof(ChangeOldKeyword));
                        Error = null;
                        return Error;
                    }

                    // An empty new keyword shows no error and leaves Error as it was.
                    ChangeNewKeywordValid = false;
                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Shared by all fields. It holds the text of the latest failing check, or null after a
        /// passing one. Empty-field paths, and the set-field mismatch path, leave it unchanged.
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// Checks the character set first, so "ab!" fails with the letters-and-digits message
        /// rather than the length one. Then "abc1" (four characters) passes and "ab1" fails as too
        /// short. char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII. Callers
        /// pass only non-empty strings.
        /// </summary>
        private Result CheckInput(string columnValue)
        {
            if (!columnValue.All(char.IsLetterOrDigit))
                return Result.Fail("Keyword can be letters and digits only");

            if (columnValue.Length < 4)
                return Result.Fail("Keyword too short");

            return Result.Ok();
        }

        /// <summary>
        /// Clears only the result display; keywords, status flags and the retry count keep their
        /// values.
        /// </summary>
        public void Reset()
        {
            ShowError = false;
            ShowSuccess = false;
            Message = null;
        }
    }
}
