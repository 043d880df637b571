CREATE TABLE T_LockInfo (
    RoomNo VARCHAR(12),
    CardNo INT
);
