/*
 * Models one backup/restore option row: a target, a software id, a scenario point, a backup image
 * id and its display description, plus a collection of scenario images. The five scalar fields
 * record changes through AddDiff, while Identifier, ElementId and the image collection do not.
 * Copy duplicates only the image collection, building new ScenarioImage objects so that the copy
 * shares none with its source.
 */
using System;

using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// BackupRestoreOptionDetail テーブルの行を表現するクラス
    /// </summary>
    [DataContract]
    public class BackupRestoreOptionDetail : ModelBase
    {
        /// <summary>
        /// Serialized but not tracked; GetUpdateString never includes it.
        /// </summary>
        private ScenarioImageCollection m_backupImage;
        [DataMember]
        public ScenarioImageCollection backupImage
        {
            get
            {
                return this.m_backupImage;
            }
            set
            {
                this.m_backupImage = value;
            }
        }

        /// <summary>
        /// source must not be null, since its backupImage is read at once. When source has no
        /// collection, this object's current one is kept as is; otherwise it is replaced by a new
        /// collection of copies.
        /// </summary>
        public void Copy(
            BackupRestoreOptionDetail source
        )
        {
            if (source.backupImage != null)
            {
                this.m_backupImage = new ZenvoNor.Model.ScenarioImageCollection();
                foreach (ScenarioImage item in source.backupImage)
                {
                    // Each image is copied through ModelBase.Copy without its diff entries, so
                    // changing a copy leaves the source image untouched.
                    ScenarioImage image = new ScenarioImage();
                    image.Copy<ScenarioImage>(item);
                    this.m_backupImage.Add(image);
                }
            }
        }

        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return this.Identifier;
            }
            set
            {
                this.Identifier = value;
            }
        }

        /// <summary>
        /// Set directly or through ElementId; neither records a diff.
        /// </summary>
        private Guid m_Identifier;
        [DataMember]
        public Guid Identifier
        {
            get
            {
                return this.m_Identifier;
            }
            set
            {
                this.m_Identifier = value;
            }
        }

        /// <summary>
        /// リソースを識別するGUIDです
        /// </summary>
        private Guid m_TargetId;
        [DataMember]
        public Guid TargetId
        {
            get
            {
                return this.m_TargetId;
            }
            set
            {
                this.m_TargetId = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Guids are written quoted in their hyphenated form.
                    this.AddDiff("TargetId", "System.Guid", this.m_TargetId);
                }
            }
        }

        /// <summary>
        /// ダウンロードおよびアクティベートまでした時のもののSofetWereIdです
        /// </summary>
        private Guid m_SoftWareId;
        [DataMember]
        public Guid SoftWareId
        {
            get
            {
                return this.m_SoftWareId;
            }
            set
            {
                this.m_SoftWareId = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("SoftWareId", "System.Guid", this.m_SoftWareId);
                }
            }
        }

        /// <summary>
        /// バックアップが取れる状態にあるシナリオポイントを記入するものです
        /// </summary>
        private ScenarioPoint m_ScenarioPoint;
        [DataMember]
        public ScenarioPoint ScenarioPoint
        {
            get
            {
                return this.m_ScenarioPoint;
            }
            set
            {
                this.m_ScenarioPoint = value;
                if (!this.IgnoreDiffFlag)
                {
                    // "ScenarioPoint" has no case in GetSqlValue. A null value is written as NULL,
                    // and anything else goes to the default branch, which unboxes it as an int.
                    this.AddDiff("ScenarioPoint", "ScenarioPoint", this.m_ScenarioPoint);
                }
            }
        }

        /// <summary>
        /// DescriptionはUIでは見えません。基盤のバックアップイメージのGUIDです
        /// </summary>
        private Guid m_BackupImageId;
        [DataMember]
        public Guid BackupImageId
        {
            get
            {
                return this.m_BackupImageId;
            }
            set
            {
                this.m_BackupImageId = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Recorded whenever set, even to the value it already had; AddDiff keeps only
                    // the latest value per column.
                    this.AddDiff("BackupImageId", "System.Guid", this.m_BackupImageId);
                }
            }
        }

        /// <summary>
        /// このDescriptionにはUI表示名を記載します
        /// </summary>
        private string m_BackupDescription;
        [DataMember]
        public string BackupDescription
        {
            get
            {
                return this.m_BackupDescription;
            }
            set
            {
                this.m_BackupDescription = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Quotes inside the description are doubled when recorded, so it's becomes
                    // 'it''s'.
                    this.AddDiff("BackupDescription", "System.String", this.m_BackupDescription);
                }
            }
        }

    }
}
