/*
 * Saves repository connection settings in a user preferences file, one "repository" entry per
 * repository keyed by its URI. Each entry holds auto-login, save-password, timeout, name, user
 * name, uuid and, when saving is on, a Rijndael-encrypted password. Loading reads every entry,
 * parses it into connection info and asks the owning TeamRepositoryClient to build a shared
 * repository. Entries whose values fail to parse are traced and skipped. Every store or remove
 * writes the file immediately by calling Save.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using System.Diagnostics;

namespace com.ibm.team.repository.client.internalimpl
{
    public class TeamRepositoryPersistenceManager
    {
        private string fileName;
        private UserPreferences repositoryPreferences;
        private TeamRepositoryClient repositoryClient;

        /// <summary>
        /// File name used by the internal constructor when no name is given.
        /// </summary>
        private string DEFAULT_REPOSITORY_PREFS = "repository.prefs";

        /// <summary>
        /// Preference type under which every repository entry is filed; the strings below are keys
        /// within one entry.
        /// </summary>
        private string REPOSITORY = "repository";
        private string SAVEPASSWORD = "savepassword";
        private string AUTOLOGIN = "autologin";
        private string CONNECTIONTIMEOUT = "connectiontimeout";
        private string NAME = "name";
        private string PASSWORD = "password";
        private string USERNAME = "username";
        private string CURRENT = "current";
        private string UUID = "uuid";
        

        /// <summary>
        /// Preferences are read here, so the file is loaded before any method runs.
        /// </summary>
        internal TeamRepositoryPersistenceManager(TeamRepositoryClient client)
        {
            this.fileName = DEFAULT_REPOSITORY_PREFS;
            this.repositoryClient = client;
            InitializePreferences(fileName);
        }

        private void InitializePreferences(string fileName)
        {
            this.repositoryPreferences = UserPreferences.GetCurrentPreferences(fileName);
        }

        public TeamRepositoryPersistenceManager(string fileName, TeamRepositoryClient client)
        {
            this.fileName = fileName;
            this.repositoryClient = client;
            InitializePreferences(fileName);
        }

        /// <summary>
        /// Rebuilds the repositories recorded in the file, in stored order, returning only those
        /// that parsed.
        /// </summary>
        internal ITeamRepository[] LoadRepositoriesFromPreferences()
        {
            UserPreference[] repositories = repositoryPreferences.GetPreferences(REPOSITORY);
            List<ITeamRepository> repositoryArray = new List<ITeamRepository>(repositories.Length);

            for (int i = 0; i < repositories.Length; i++)
            {
                try
                {
                    TeamRepositoryConnectionInfo connInfo = new TeamRepositoryConnectionInfo();
                    // Values are written with bool.ToString, giving "True" or "False". Text that
                    // bool.Parse cannot read throws FormatException, and a null value throws
                    // ArgumentNullException, an ArgumentException. Both are caught below, so the
                    // entry is skipped.
                    connInfo.AutoLogin = bool.Parse(repositories[i].Get(AUTOLOGIN));
                    connInfo.SavePassword = bool.Parse(repositories[i].Get(SAVEPASSWORD));
                    // A timeout such as "2147483648" exceeds int range and throws
                    // OverflowException, which also skips the entry.
                    connInfo.ConnectionTimeout = int.Parse(repositories[i].Get(CONNECTIONTIMEOUT));
                    connInfo.Name = repositories[i].Get(NAME);

                    // The password key is read and decrypted only when saving is enabled.
                    if (connInfo.SavePassword)
                    {
                        connInfo.Password = DataEncryption.DecryptRijndael(repositories[i].Get(PASSWORD));
                    }

                    // The entry's id is the repository URI, matching the id StoreRepository gives
                    // new entries.
                    connInfo.RepositoryURI = repositories[i].Id;
                    connInfo.UserName = repositories[i].Get(USERNAME);
                    string uuidString =repositories[i].Get(UUID);
                    // An entry without a uuid still loads, using TeamRepository.UNKNOWN_UUID.
                    if (uuidString == null)
                        uuidString = TeamRepository.UNKNOWN_UUID;
                    // Exceptions other than the three caught below are not handled here, so they
                    // propagate and end the whole load.
                    ITeamRepository teamRepository = repositoryClient.CreateSharedTeamRepositoryFromPreferences(uuidString, connInfo);
                    repositoryArray.Add(teamRepository);

                }
                catch (FormatException e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Could not restore repository {0}: {1}", repositories[i].Id, e));
                }
                catch (ArgumentException e )
                {
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Could not restore repository {0}: {1}", repositories[i].Id, e));
                }
                catch (OverflowException e )
                {
                    RTCTrace.Msg(TraceLevel.Warning, string.Format("Could not restore repository {0}: {1}", repositories[i].Id, e));
                }

            }

            return repositoryArray.ToArray();
        }

        public bool GetSavePassword(string repositoryURI)
        {
            UserPreference repositoryPreference = repositoryPreferences.GetPreferences(REPOSITORY, repositoryURI);
            bool savePassword = bool.Parse(repositoryPreference.Get(SAVEPASSWORD));
            return savePassword;
        }

        public bool GetAutoLogin(string repositoryURI)
        {
            UserPreference repositoryPreference = repositoryPreferences.GetPreferences(REPOSITORY, repositoryURI);
            bool autoLogin = bool.Parse(repositoryPreference.Get(AUTOLOGIN));
            return autoLogin;
        }

        /// <summary>
        /// Creates or updates the entry for the repository's URI, overwriting every setting from
        /// its connection info, then saves the file.
        /// </summary>
        public void StoreRepository(ITeamRepository repository)
        {
            TeamRepositoryConnectionInfo connInfo = repository.ConnectionInfo;
            UserPreference repositoryPreference = repositoryPreferences.GetPreferences(REPOSITORY, connInfo.RepositoryURI);
            bool create = null == repositoryPreference;
            if (create)
                repositoryPreference = new UserPreference(REPOSITORY, connInfo.RepositoryURI);

            repositoryPreference.Put(AUTOLOGIN, connInfo.AutoLogin.ToString());
            repositoryPreference.Put(SAVEPASSWORD, connInfo.SavePassword.ToString());
            repositoryPreference.Put(CONNECTIONTIMEOUT, connInfo.ConnectionTimeout.ToString());
            repositoryPreference.Put(NAME, connInfo.Name);

            // If encryption returns null, the entry keeps whatever password it held before.
            if (connInfo.SavePassword)
            {
                string encryptedPassword = DataEncryption.EncryptRijndael(connInfo.Password);
                if (encryptedPassword != null)
                    repositoryPreference.Put(PASSWORD, encryptedPassword);
            }
            else
            {
                // Turning password saving off writes null, so the stored password is dropped.
                repositoryPreference.Put(PASSWORD, null);
            }
            repositoryPreference.Put(USERNAME, connInfo.UserName);
            // The uuid is written only when known, so an empty RepositoryId leaves any earlier
            // uuid in place.
            if (!string.IsNullOrEmpty(repository.RepositoryId))
                repositoryPreference.Put(UUID, repository.RepositoryId);

            // Changes on the entry object reach the file only through UpdatePreference followed by
            // Save.
            repositoryPreferences.UpdatePreference(repositoryPreference);

            repositoryPreferences.Save();
        }

        /// <summary>
        /// Deletes the entry keyed by the repository URI and saves.
        /// </summary>
        public void RemoveRepository(ITeamRepository repository)
        {
            TeamRepositoryConnectionInfo connInfo = repository.ConnectionInfo;
            repositoryPreferences.RemovePreference(REPOSITORY, connInfo.RepositoryURI);
            repositoryPreferences.Save();
        }

        /// <summary>
        /// Sets one key on the entry, creating the entry if needed; a new entry holds only this key
        /// until StoreRepository fills in the rest.
        /// </summary>
        public void StoreSavePassword(bool savePassword, string repositoryURI)
        {
            UserPreference repositoryPreference = repositoryPreferences.GetPreferences(REPOSITORY, repositoryURI);
            if (repositoryPreference == null)
            {
                repositoryPreference = new UserPreference(REPOSITORY, repositoryURI);
            }
            repositoryPreference.Put(SAVEPASSWORD, savePassword.ToString());
            repositoryPreferences.UpdatePreference(repositoryPreference);
            repositoryPreferences.Save();
        }

        /// <summary>
        /// Same fetch-or-create, set one key, save pattern as StoreSavePassword, for the auto-login
        /// flag.
        /// </summary>
        public void StoreAutoLogin(bool autoLogin, string repositoryURI)
        {
            UserPreference repositoryPreference = repositoryPreferences.GetPreferences(REPOSITORY, repositoryURI);
            if (repositoryPreference == null)
            {
                repositoryPreference = new UserPreference(REPOSITORY, repositoryURI);
            }
            repositoryPreference.Put(AUTOLOGIN, autoLogin.ToString());
            repositoryPreferences.UpdatePreference(repositoryPreference);
            repositoryPreferences.Save();
        }

        /// <summary>
        /// Same pattern again, for the user name.
        /// </summary>
        public void StoreUserName(string userName, string repositoryURI)
        {
            UserPreference repositoryPreference = repositoryPreferences.GetPreferences(REPOSITORY, repositoryURI);
            if (repositoryPreference == null)
            {
                repositoryPreference = new UserPreference(REPOSITORY, repositoryURI);
            }
            repositoryPreference.Put(USERNAME, userName);
            repositoryPreferences.UpdatePreference(repositoryPreference);
            repositoryPreferences.Save();
        }

        /// <summary>
        /// Clears the stored preferences and saves, so the change is written to the file at once.
        /// </summary>
        public void DeletePreferences()
        {
            repositoryPreferences.DeletePreferences();
            repositoryPreferences.Save();
        }
    }
}
