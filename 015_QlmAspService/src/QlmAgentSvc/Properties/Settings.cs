namespace QlmAgentSvc.Properties
{
    /// <summary>
    /// Provides access to the application settings through a single shared instance.
    /// </summary>
    public sealed class Settings
    {
        /// <summary>
        /// Built once by the static initialiser, before the first use of Settings. If atd.aqmp
        /// throws, every later use of the type fails with TypeInitializationException and the call
        /// is not retried.
        /// </summary>
        private static readonly Settings defaultInstance = atd.aqmp();

        /// <summary>
        /// Gets the shared settings instance.
        /// </summary>
        public static Settings Default => defaultInstance;

        /// <summary>
        /// Gets the web service settings loaded from the JSON configuration.
        /// </summary>
        private QlmUtils.QlmWebJsonSettings WebJsonSettings => aon.aqdn(aom.aqdl(aol.aqdj()));

        /// <summary>
        /// Gets the application settings loaded from the JSON configuration.
        /// </summary>
        private QlmUtils.QlmAppJsonSettings AppJsonSettings => aoo.aqdp(aom.aqdl(aol.aqdj()));

        /// <summary>
        /// Returns the shared settings instance.
        /// </summary>
        public static Settings Synchronized(System.Configuration.SettingsBase settings)
        {
            // The argument is ignored. Every caller gets the one shared instance rather than a
            // wrapper around the settings passed in, so values held by that argument are never
            // read here.
            return defaultInstance;
        }

        /// <summary>
        /// Gets or sets the database engine used for SQL query execution.
        /// </summary>
        public string dbEngine
        {
            get
            {
                // Getter and setter both go through aop.aqdr(this). Keep the two on the same
                // route, or a value set here may not be the one read back.
                return aoq.aqdt
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                // The value is passed on as given. This accessor does no trimming and no empty or
                // null check.
                aor.aqdv
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the QLM web service URL.
        /// </summary>
        public string qlmWebSvcUrl
        {
            get
            {
                // Unlike most settings, this one is held in a field of the instance and not behind
                // aop.aqdr(this).
                return qlmWebSvcUrlValue;
            }
            set
            {
                qlmWebSvcUrlValue = value;
            }
        }
        /// <summary>
        /// Starts as an empty string, not null, so its length can be tested before anything is set.
        /// A null passed to the setter is stored as is.
        /// </summary>
        private string qlmWebSvcUrlValue = string.Empty;

        /// <summary>
        /// Gets or sets the path to the file containing configurable SQL queries.
        /// </summary>
        public string queriesXmlFile
        {
            get
            {
                // The path is returned as held. This accessor does not resolve whether it is
                // relative or absolute.
                return aos.aqdx
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aot.aqdz
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the encryption key used for communication.
        /// </summary>
        public string communicationEncryptionKey
        {
            get
            {
                // Kept apart from adminEncryptionKey, each with its own accessor pair, so
                // replacing one leaves the other as it was.
                return aou.aqeb
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aov.aqed
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the encryption key used for administration tasks.
        /// </summary>
        public string adminEncryptionKey
        {
            get
            {
                return aow.aqef
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aox.aqeh
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the custom date quote character used in SQL queries.
        /// </summary>
        public string sqlCustomDateQuote
        {
            get
            {
                return aoy.aqej
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aoz.aqel
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the format applied to date fields in SQL queries.
        /// </summary>
        public string sqlDateFieldFormat
        {
            get
            {
                // The field format and sqlDateValueFormat below are separate settings, so changing
                // one does not change the other.
                return apa.aqen
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apb.aqep
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the quote character for date values in SQL queries.
        /// </summary>
        public string sqlDateQuote
        {
            get
            {
                return apc.aqer
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apd.aqet
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the format of date values in SQL queries.
        /// </summary>
        public string sqlDateValueFormat
        {
            get
            {
                return ape.aqev
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apf.aqex
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the agent runs as a Windows Service.
        /// </summary>
        public bool useAgentAsService
        {
            get
            {
                return apg.aqez
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aph.aqfb
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether cloud floating license reclamation is enabled.
        /// </summary>
        public bool enableCloudFloatingLicenseReclamation
        {
            get
            {
                return api.aqfd
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apj.aqff
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the inactivity threshold in minutes before a cloud floating license becomes eligible for reclamation.
        /// </summary>
        public int cloudFloatingLicenseInactivityThresholdInMinutes
        {
            get
            {
                // Measured in minutes, so 90 means 1 h 30 min, or 5400 seconds. This accessor
                // makes no range check, so zero or negative values pass through unchanged.
                return apk.aqfh
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apl.aqfj
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the default license server profile name.
        /// </summary>
        public string defaultLicenseServerProfile
        {
            get
            {
                return apm.aqfl
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apn.aqfn
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the cloud floating license reclamation timer frequency.
        /// </summary>
        public int cloudFloatingLicenseTimerFrequency
        {
            get
            {
                // Unlike the inactivity threshold, the name gives no unit. This accessor makes no
                // range check.
                return apo.aqfp
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                app.aqfr
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether all databases are backed up.
        /// </summary>
        public bool enableAllBackups
        {
            get
            {
                return apq.aqft
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apr.aqfv
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the folder where database backup files are saved.
        /// </summary>
        public string backupFolder
        {
            get
            {
                return aps.aqfx
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apt.aqfz
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the email addresses notified about database backups.
        /// </summary>
        public string backupAdminEmails
        {
            get
            {
                // All addresses share one string. This accessor does not split or validate them.
                return apu.aqgb
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apv.aqgd
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether database backups are saved compressed.
        /// </summary>
        public bool backupSaveCompressed
        {
            get
            {
                return apw.aqgf
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apx.aqgh
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether database backups are made in batches.
        /// </summary>
        public bool backupEnableBatchBackup
        {
            get
            {
                return apy.aqgj
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                apz.aqgl
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the backup batch size.
        /// </summary>
        public int backupBatchSize
        {
            get
            {
                // Any int is accepted here, zero and negatives included. This accessor makes no
                // range check.
                return aqa.aqgn
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqb.aqgp
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the delay between database backups.
        /// </summary>
        public int delayBetweenBackups
        {
            get
            {
                // The name gives no unit, unlike delayBetweenBatchEmailSendsInMilliseconds. This
                // accessor makes no range check.
                return aqc.aqgr
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqd.aqgt
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the folder where email templates are stored.
        /// </summary>
        public string emailTemplatesFolder
        {
            get
            {
                return aqe.aqgv
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqf.aqgx
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the date format used in emails.
        /// </summary>
        public string emailDateFormat
        {
            get
            {
                return aqg.aqgz
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqh.aqhb
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether empty emails are not sent.
        /// </summary>
        public bool doNotSendEmptyEmails
        {
            get
            {
                return aqi.aqhd
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqj.aqhf
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the provider used to send emails.
        /// </summary>
        public int emailProvider
        {
            get
            {
                // Held as a plain int, so any number can be stored. This accessor does not
                // restrict which numbers are accepted.
                return aqk.aqhh
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aql.aqhj
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the separator placed between features in emails.
        /// </summary>
        public string featuresSeparatorInEmails
        {
            get
            {
                // Held as a string, so the separator may be longer than one character, or empty.
                return aqm.aqhl
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqn.aqhn
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the delay in milliseconds between sending batch emails.
        /// </summary>
        public int delayBetweenBatchEmailSendsInMilliseconds
        {
            get
            {
                // Like qlmWebSvcUrl, this value is held in an instance field rather than behind
                // aop.aqdr(this).
                return delayBetweenBatchEmailSendsValue;
            }
            set
            {
                delayBetweenBatchEmailSendsValue = value;
            }
        }
        /// <summary>
        /// The default of 1000 ms is one second. The setter accepts any int, negatives included.
        /// </summary>
        private int delayBetweenBatchEmailSendsValue = 1000;

        /// <summary>
        /// Gets or sets the user name used to send email through the SMTP server.
        /// </summary>
        public string smtpUserName
        {
            get
            {
                return aqo.aqhp
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqp.aqhr
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the email address that is sending the email.
        /// </summary>
        public string smtpUserEmail
        {
            get
            {
                return aqq.aqht
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqr.aqhv
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the SMTP email server.
        /// </summary>
        public string smtpServer
        {
            get
            {
                return aqs.aqhx
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqt.aqhz
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// The smtpPort setting is the port number the SMTP server is listening on.
        /// </summary>
        public int smtpPort
        {
            get
            {
                // TCP ports run from 1 to 65535. An int can hold values outside that range, and
                // this accessor does not check.
                return aqu.aqib
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqv.aqid
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// The smtpLogonUser setting is the log on user name for the email server
        /// </summary>
        public string smtpLogonUser
        {
            get
            {
                return aqw.aqif
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqx.aqih
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// The smtpLogonPassword setting is the password for the email server
        /// </summary>
        public string smtpLogonPassword
        {
            get
            {
                return aqy.aqij
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aqz.aqil
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// The smtpRequiresSSL setting indicates if the email library has to secure communication through SSL.  This configuration setting is boolean.
        /// </summary>
        public bool smtpRequiresSSL
        {
            get
            {
                return ara.aqin
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                arb.aqip
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Determines if the SMTP settings will be used for e-mail sending.
        /// </summary>
        public bool smtpEnabled
        {
            get
            {
                return arc.aqir
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                ard.aqit
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the Microsoft Graph API client ID.
        /// </summary>
        public string microsoftGraphApiClientID
        {
            get
            {
                return are.aqiv
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                arf.aqix
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the Microsoft Graph API tenant ID.
        /// </summary>
        public string microsoftGraphApiTenantID
        {
            get
            {
                return arh.aqiz
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                ari.aqjb
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the Microsoft Graph API client secret.
        /// </summary>
        public string microsoftGraphApiClientSecret
        {
            get
            {
                return arj.aqjd
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                ark.aqjf
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the sender email address used with the Microsoft Graph API.
        /// </summary>
        public string microsoftGraphApiSenderEmail
        {
            get
            {
                return arl.aqjh
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                arm.aqjj
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets how images are handled when sending through the Microsoft Graph API.
        /// </summary>
        public int microsoftGraphApiImageHandling
        {
            get
            {
                // The meaning of each number is not defined here, and any int is accepted.
                return arn.aqjl
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                aro.aqjn
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the Gmail API client ID.
        /// </summary>
        public string gmailApiClientID
        {
            get
            {
                return arp.aqjp
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                arq.aqjr
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the Gmail API client secret.
        /// </summary>
        public string gmailApiClientSecret
        {
            get
            {
                return ars.aqjt
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                art.aqjv
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the sender email address used with the Gmail API.
        /// </summary>
        public string gmailApiSenderEmail
        {
            get
            {
                return aru.aqjx
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                arv.aqjz
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets how images are handled when sending through the Gmail API.
        /// </summary>
        public int gmailApiImageHandling
        {
            get
            {
                // As with microsoftGraphApiImageHandling, any int is accepted and no range is
                // checked here.
                return arw.aqkb
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                arx.aqkd
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a Google service account is used with the Gmail API.
        /// </summary>
        public bool gmailApiUseServiceAccount
        {
            get
            {
                return ary.aqkf
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                arz.aqkh
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether special daily tasks are skipped.
        /// </summary>
        public bool skipSpecialDailyTasks
        {
            get
            {
                return asa.aqkj
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                asb.aqkl
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the default license file name.
        /// </summary>
        public string defaultLicenseFileName
        {
            get
            {
                return asc.aqkn
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                asd.aqkp
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the default product properties file name.
        /// </summary>
        public string defaultProductPropertiesFileName
        {
            get
            {
                return ase.aqkr
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                asf.aqkt
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Visual Studio integration is enabled.
        /// </summary>
        public bool enableVisualStudioIntegration
        {
            get
            {
                // From here through logToEventLog, settings go through asg.aqkv(this) instead of
                // aop.aqdr(this). Moving a setting between the two groups changes where it is read
                // and written.
                return ash.aqkx
                (
                    asg.aqkv(
                            this
                    )
                );
            }
            set
            {
                // This setter uses the same asg.aqkv(this) route as the getter, so both sides must
                // change together.
                asi.aqkz
                (
                    asg.aqkv(
                            this
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether error messages are logged.
        /// </summary>
        public bool logErrors
        {
            get
            {
                return asj.aqlb
                (
                    asg.aqkv(
                            this
                    )
                );
            }
            set
            {
                ask.aqld
                (
                    asg.aqkv(
                            this
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether warning messages are logged.
        /// </summary>
        public bool logWarnings
        {
            get
            {
                return asl.aqlf
                (
                    asg.aqkv(
                            this
                    )
                );
            }
            set
            {
                asm.aqlh
                (
                    asg.aqkv(
                            this
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether information messages are logged.
        /// </summary>
        public bool logInformation
        {
            get
            {
                return asn.aqlj
                (
                    asg.aqkv(
                            this
                    )
                );
            }
            set
            {
                aso.aqll
                (
                    asg.aqkv(
                            this
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the name and path of the log file.
        /// </summary>
        public string logFilename
        {
            get
            {
                // The name and the path travel together in one string.
                return asp.aqln
                (
                    asg.aqkv(
                            this
                    )
                );
            }
            set
            {
                asq.aqlp
                (
                    asg.aqkv(
                            this
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether messages are logged to a file.
        /// </summary>
        public bool logToFile
        {
            get
            {
                return asr.aqlr
                (
                    asg.aqkv(
                            this
                    )
                );
            }
            set
            {
                ass.aqlt
                (
                    asg.aqkv(
                            this
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets the maximum size of the log.
        /// </summary>
        public int logMaxSize
        {
            get
            {
                // The name gives no unit for the size. This accessor makes no range check.
                return ast.aqlv
                (
                    asg.aqkv(
                            this
                    )
                );
            }
            set
            {
                asu.aqlx
                (
                    asg.aqkv(
                            this
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the log file is cleared.
        /// </summary>
        public bool logClearLogFile
        {
            get
            {
                return asv.aqlz
                (
                    asg.aqkv(
                            this
                    )
                );
            }
            set
            {
                asw.aqmb
                (
                    asg.aqkv(
                            this
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether messages are logged to the event log.
        /// </summary>
        public bool logToEventLog
        {
            get
            {
                return asx.aqmd
                (
                    asg.aqkv(
                            this
                    )
                );
            }
            set
            {
                asy.aqmf
                (
                    asg.aqkv(
                            this
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the configuration is upgraded.
        /// </summary>
        public bool upgradeConfig
        {
            get
            {
                // This setting is back on aop.aqdr(this), unlike the logging group just above.
                return asz.aqmh
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    )
                );
            }
            set
            {
                ata.aqmj
                (
                    (
                        aop.aqdr(
                                    this
                        )
                    ),
                    value
                );
            }
        }

        /// <summary>
        /// Persists the current setting values.
        /// </summary>
        public void Save()
        {
            // Save and Reload both act on aol.aqdj(), the same call that starts the chains behind
            // WebJsonSettings and AppJsonSettings.
            atb.aqml
            (
                aol.aqdj()
            );
        }

        /// <summary>
        /// Reloads the setting values.
        /// </summary>
        public void Reload()
        {
            // Takes the same aol.aqdj() argument as Save. The two field-backed settings,
            // qlmWebSvcUrl and delayBetweenBatchEmailSendsInMilliseconds, are not referenced in
            // this call.
            atc.aqmn
            (
                aol.aqdj()
            );
        }
    }
}
